/*
 * Abstract base whose Name and IsAppended are both skipped by XmlSerializer.
 */
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
	public abstract class NameableConfig<T>:IName,IAppendable where T:IName,IAppendable
	{
		[XmlIgnore]
		public abstract string Name { get; set; }

		[XmlIgnore]
		public bool IsAppended { get; set; }

	}
}
