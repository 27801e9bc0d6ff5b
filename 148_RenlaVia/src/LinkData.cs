/*
 * Links describe the connection from one object to a linked object: a link type, force fields for
 * both directions, and a direction that is either fixed or recomputed on every call from two
 * hook-position getters.
 */
using UnityEngine;

namespace RenlaVia
{
	internal abstract class LinkData
	{
		public LinkType linkType;
		public MechanicObject linkObject;
		public LinkData(LinkType linkType, MechanicObject linkObject)
		{
			this.linkType = linkType;
			this.linkObject = linkObject;
		}

		/// <summary>
		/// Both force fields start at zero and are written elsewhere; HaiMian reads
		/// linkForceFromLinkObject as the force the linked object applies.
		/// </summary>
		public Vector3 linkForceFromLinkObject = Vector3.zero;
		public Vector3 linkForceToLinkObject = Vector3.zero;

		public abstract Vector3 GetLinkDirection();

		/// <summary>
		/// The base version treats the force on the linked object as pointing along the link
		/// direction.
		/// </summary>
		public virtual Vector3 GetForceDirectionToLinkObject()
		{
			return GetLinkDirection();
		}
	}

	internal class FixedLinkDirectionLinkData : LinkData
	{
		Vector3 _linkDirection;
		public FixedLinkDirectionLinkData(LinkType linkType, MechanicObject linkObject, Vector3 linkDirection) : base(linkType, linkObject)
		{
			_linkDirection = linkDirection;
		}

		public override Vector3 GetLinkDirection()
		{
			return _linkDirection;
		}
	}

	internal class RelativeLinkDirectionLinkData : LinkData
	{
		protected HookPositionGetter fromObjectHookPositionGetter;
		protected HookPositionGetter toObjectHookPositionGetter;
		/// <summary>
		/// The default getters use the objects' GetPosition, so the direction follows their current
		/// positions.
		/// </summary>
		public RelativeLinkDirectionLinkData(LinkType linkType, MechanicObject linkObject, MechanicObject fromObject) : this(linkType, linkObject, new HookPositionGetter(fromObject.GetPosition), new HookPositionGetter(linkObject.GetPosition))
		{
		}

		public RelativeLinkDirectionLinkData(LinkType linkType, MechanicObject linkObject, HookPositionGetter fromObjectHookPositionGetter) : this(linkType, linkObject, fromObjectHookPositionGetter, new HookPositionGetter(linkObject.GetPosition))
		{
		}

		public RelativeLinkDirectionLinkData(LinkType linkType, MechanicObject linkObject, HookPositionGetter fromObjectHookPositionGetter, HookPositionGetter toObjectHookPositionGetter) : base(linkType, linkObject)
		{
			this.fromObjectHookPositionGetter = fromObjectHookPositionGetter;
			this.toObjectHookPositionGetter = toObjectHookPositionGetter;
		}

		/// <summary>
		/// The vector from the "from" hook to the "to" hook, normalised; Unity returns a zero
		/// vector when the hooks coincide.
		/// </summary>
		public override Vector3 GetLinkDirection()
		{
			return GetLinkVector().normalized;
		}

		/// <summary>
		/// Example: from (0,0,0) to (0,-2,0), the link direction is (0,-1,0) and the force on the
		/// linked object is (0,1,0).
		/// </summary>
		public override Vector3 GetForceDirectionToLinkObject()
		{
			return -GetLinkDirection().normalized;
		}

		protected Vector3 GetLinkVector()
		{
			return toObjectHookPositionGetter() - fromObjectHookPositionGetter();
		}
	}
}
