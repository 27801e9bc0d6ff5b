/*
 * Watches an object's public members: construction records every readable member value silently,
 * and each Update rereads them and raises ValueChangedEvent with the name of each member that is
 * new or whose value changed.
 */
namespace Inspector.Common
{
	using System;
	using System.Collections.Generic;
	using Inspector.Analyze.Reflecting;

	/// <summary>An object whose public member values are watched: Update reports each member that changed since the last look.</summary>
	public interface IDataContext
	{
		object Source { get; }

		event Action<string> ValueChangedEvent;

		void Update();
	}

	/// <summary>Marks what keeps a data context refreshed.</summary>
	public interface IDataBind
	{
	}

	public class DataContext : IDataContext
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public object Source { get; }

		public event Action<string> ValueChangedEvent;

		public DataContext(object source)
		{
			if (source == null) throw new ArgumentNullException(nameof(source));
			Source = source;
			// Filling the cache without reporting here means the first Update reports only changes
			// made since construction.
			Read(false);
		}

		public void Update()
		{
			Read(true);
		}

		private void Read(bool report)
		{
			foreach (var member in ReflectionUtils.GetPublicMembers(Source.GetType()))
			{
				var info = Analyze.Reflecting.TypeMember.MemberTypeInfo.CreateMember(member);
				object value;
				// A member whose getter throws is skipped for this pass and keeps its previous
				// cached value.
				try { value = info.GetValue(Source); }
				catch (Exception) { continue; }
				object old;
				bool known = _values.TryGetValue(info.Name, out old);
				_values[info.Name] = value;
				// Equals compares boxed values, so an int re-read as 3 after 3 raises nothing.
				if (report && (!known || !Equals(old, value))) ValueChangedEvent?.Invoke(info.Name);
			}
		}
	}
}
