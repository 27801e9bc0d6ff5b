/*
 * Implements IChemistryEngineAction by forwarding every call to the ChemistryEngineMgr singleton,
 * so the class holds no state of its own; Autofac registers it as a singleton. The two artifact
 * setters look up a component by ID, log in red and return when none is found, and change the
 * component only when it is an ArtifactComponent.
 */
using LanteVia;
using ASETool;
using Autofac;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;
using UnityEngine;

namespace LanteVia
{
	[global::Autofac.Register(Singleton = true)]
	class ChemistryEngineAction : IChemistryEngineAction
	{
		public void RemoveAllComponents()
		{
			ChemistryEngineMgr.Instance.RemoveAllComponents();
		}

		public void StartReaction()
		{
			ChemistryEngineMgr.Instance.StartReaction();
		}

		public void StopReaction()
		{
			ChemistryEngineMgr.Instance.StopReaction();
		}

		public void SetSpeedRate(double speedRate)
		{
			ChemistryEngineMgr.Instance.SetSpeedRate(speedRate);
		}

		public bool ConnectContainer(string containerA, string containerB)
		{
			return ChemistryEngineMgr.Instance.ConnectContainer(containerA, containerB);
		}

		public bool DisconnectContainer(string containerA, string containerB)
		{
			return ChemistryEngineMgr.Instance.DisconnectContainer(containerA, containerB);
		}

		/// <summary>
		/// Tagged for KVC under the key ReactionTimestep with KVCType.ALL; both get and set pass
		/// straight through to the manager's value.
		/// </summary>
		[KVC("ReactionTimestep", KVCAttribute.KVCType.ALL)]
		public double ReactionTimestep
		{
			get
			{
				return ChemistryEngineMgr.Instance.ReactionTimestep;
			}
			set
			{
				ChemistryEngineMgr.Instance.ReactionTimestep = value;
			}
		}

		public void SetArtifactElectricCurrent(string ArtID, double electricCurrent)
		{
			var component = ChemistryEngineMgr.Instance.GetComponentById(ArtID);
			if (component == null)
			{
				ColoredLogger.LogError(Color.red,"Art is Null,ArtID:{0}",ArtID);
				return;
			};
			// A component that is found but is of another type is skipped silently, with no log
			// and no change.
			if (component is ArtifactComponent)
			{
				var art = component as ArtifactComponent;
				art.ElectricCurrent = electricCurrent;
			};
		}

		public void SetArtifactIsFire(string ArtID, bool isFire)
		{
			var component = ChemistryEngineMgr.Instance.GetComponentById(ArtID);
			if (component == null)
			{
				ColoredLogger.LogError(Color.red, "Art is Null,ArtID:{0}", ArtID);
				return;
			};
			if (component is ArtifactComponent)
			{
				var art = component as ArtifactComponent;
				art.IsOnFire = isFire;
			};
		}
	}
}
