/*
 * Engine-wide controls: clearing components, starting and stopping reactions, speed and timestep,
 * container links, and per-artifact current and fire.
 */
namespace LanteVia
{
	public interface IChemistryEngineAction
	{
		void RemoveAllComponents();
		void StartReaction();
		void StopReaction();
		void SetSpeedRate(double speedRate);

		double ReactionTimestep { get; set; }
		bool ConnectContainer(string containerA, string containerB);
		bool DisconnectContainer(string containerA , string containerB);

		void SetArtifactElectricCurrent(string ArtID, double electricCurrent);

		void SetArtifactIsFire(string ArtID, bool isFire);

	}
}
