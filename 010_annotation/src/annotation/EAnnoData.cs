/*
 * Defines the annotation payload that is written as JSON: a book guid, the annotation's own guid,
 * and lists of targets and contents. Each target or content carries a guid, a type and a paramJson
 * string. The JsonProperty names fix the keys, so renaming a field does not change the serialized
 * form.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace annotation
{
	public class EAnnotationTarget
	{
		public string targetGUID;

		public string targetType;
	}

	public class EAnnotationContent
	{
		public string contentGUID;

		public string contentType;
	}

	public class EAnnotationTargetData
	{
		[JsonProperty("targetGUID")]
		public string targetGUID;

		[JsonProperty("targetType")]
		public string targetType;

		/// <summary>
		/// Held as a plain string, so Newtonsoft writes it as a JSON string value rather than as a
		/// nested object.
		/// </summary>
		[JsonProperty("paramJson")]
		public string paramJson;
	}

	public class EAnnotationContentData
	{
		[JsonProperty("contentGUID")]
		public string contentGUID;

		[JsonProperty("contentType")]
		public string contentType;

		[JsonProperty("paramJson")]
		public string paramJson;
	}

	public class EAnnotationData
	{
		[JsonProperty("ebookGuid")]
		public string ebookGuid;

		[JsonProperty("guid")]
		public string guid;

		[JsonProperty("listTarget")]
		public List<EAnnotationTargetData> listTarget;

		[JsonProperty("listContent")]
		public List<EAnnotationContentData> listContent;
	}
}
