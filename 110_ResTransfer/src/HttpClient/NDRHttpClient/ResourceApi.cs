using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ResTransfer.Common.RequestInterface;

namespace ResTransfer.HttpClient.NDRHttpClient
{
    /// <summary>
    /// The resource service's calls that the upload and download code makes (an upload session, a resource's
    /// details) and the conversions between the service's record (ResInforBody) and ResourceInfoData. The requests go
    /// through QUANONEXRequestInterface, to the host ResTransferCompontent sets.
    /// </summary>
    public class ResourceApi
    {
        public delegate void GetUploadResponceFinish(UploadResponceBody body);

        private static readonly ResourceApi s_Instance = new ResourceApi();
        public static ResourceApi Instance { get { return s_Instance; } }

        /// <summary>
        /// An upload session for the resource (a new resource: "none" or no id; its id comes back as uuid). A session
        /// for an existing resource is a renewal. A failure comes back with errorMsg set.
        /// </summary>
        public void SendUploadRequest(string resourceId, string userId, string coverage, GetUploadResponceFinish finished)
        {
            string id = string.IsNullOrEmpty(resourceId) ? "none" : resourceId;
            QUANONEXRequestInterface.UploadRequest(id, userId, coverage, id != "none", finished);
        }

        public void GetResourceDetailInfo(string resourceId, GetResourceDetailFinished finished)
        {
            QUANONEXRequestInterface.GetResDetail(resourceId, finished);
        }

        public ResInforBody ChangeToResInfoBody(ResourceInfoData data)
        {
            if (data == null) return null;
            return new ResInforBody
            {
                identifier = data.ResourceID,
                title = data.title,
                UserID = data.UserID,
                language = data.language,
                description = data.discription,
                global_title = data.globalTitle,
                global_description = data.globalDescription,
                global_tags = Joined(data.globalTags),
                global_kewords = Joined(data.globalKewords),
                keywords = data.keywords,
                tags = data.tags,
                preview = data.preview,
                custom_properties = data.customProperties,
                life_cycle = data.lifeCycle,
                education_info = data.educationInfo,
                copyright = data.copyright,
                tech_info = data.techInfoData,
                categories = data.categoryInfo,
                coverages = data.coverages,
                relations = data.relations,
            };
        }

        /// <summary>The record as ResourceInfoData; what it leaves out keeps the empty defaults.</summary>
        public ResourceInfoData ChangeToResourceInfoData(ResInforBody body)
        {
            if (body == null) return null;
            var data = new ResourceInfoData();
            data.ResourceID = body.identifier;
            data.title = body.title;
            data.UserID = body.UserID ?? "";
            data.language = body.language;
            data.discription = body.description;
            data.globalTitle = body.global_title ?? data.globalTitle;
            data.globalDescription = body.global_description ?? data.globalDescription;
            data.globalTags = Split(body.global_tags) ?? data.globalTags;
            data.globalKewords = Split(body.global_kewords) ?? data.globalKewords;
            data.keywords = body.keywords ?? data.keywords;
            data.tags = body.tags ?? data.tags;
            data.preview = body.preview ?? data.preview;
            data.customProperties = body.custom_properties ?? data.customProperties;
            data.lifeCycle = body.life_cycle ?? data.lifeCycle;
            data.educationInfo = body.education_info ?? data.educationInfo;
            data.copyright = body.copyright ?? data.copyright;
            data.techInfoData = body.tech_info ?? data.techInfoData;
            data.categoryInfo = body.categories ?? data.categoryInfo;
            data.coverages = body.coverages ?? data.coverages;
            data.relations = body.relations ?? data.relations;
            return data;
        }

        public CategoryInfoData ChageToCategoryData(ResCategoryBody body)
        {
            var data = new CategoryInfoData();
            data.nTotal = body.total;
            data.listCategory = body.listCategory ?? data.listCategory;
            return data;
        }

        /// <summary>Per-language lists are sent as one comma-separated text a language.</summary>
        private static Dictionary<string, string> Joined(Dictionary<string, List<string>> lists)
        {
            return lists == null ? null : lists.ToDictionary(e => e.Key, e => string.Join(",", e.Value ?? new List<string>()));
        }

        private static Dictionary<string, List<string>> Split(Dictionary<string, string> texts)
        {
            return texts == null ? null : texts.ToDictionary(e => e.Key, e => (e.Value ?? "").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).ToList());
        }
    }
}
