/*
 * Describes one registered lab object package and where its downloaded files live. Fields marked
 * with LabObject are moved to and from JSON by LabObjectAttribute under the listed keys. Url,
 * status and progress carry no attribute and are only runtime state. The path properties derive
 * from ConstantData.LabObjDownStorePath and the package name, and ToLabObjUnit copies a subset of
 * fields into the compact LabObjUnit form.
 */
using LitJson;
using RalvoRo;

namespace VLabObjDownLoad {
    //课件注册后生成的label zip文件信息
    public class LabObjZip {
        /// <summary>
        /// String fields start as empty rather than null because Json2Attribute reads each member's
        /// current value to learn its type before assigning.
        /// </summary>
        [LabObject(JsonKeyName = "ID")]
        public int ID;

        /// <summary>
        /// lab版本
        /// </summary>
        [LabObject(JsonKeyName = "LabObjVersion")]
        public string LabObjVersion = "";

        [LabObject(JsonKeyName = "Classificate")]
        public string classsificate = "";

        /// <summary>
        /// 需要的MiniLabPlayer版本
        /// </summary>
        [LabObject(JsonKeyName = "MiniLabPlayerVersion")]
        public string MiniLabPlayerVersion = "";

        /// <summary>
        /// 不包括后缀名的name
        /// </summary>
        [LabObject(JsonKeyName = "Name")]
        public string Name = "";

        [LabObject(JsonKeyName = "Standalone")]
        public string Standalone = "";

        /// <summary>
        /// The Int branch of LabObjectAttribute does not match uint, so CRC travels as a decimal
        /// string and is parsed back with Convert.ChangeType.
        /// </summary>
        [LabObject(JsonKeyName = "CRC")]
        public uint CRC;

        [LabObject(JsonKeyName = "LabObjName")]
        public string LabObjName = "";

        [LabObject(JsonKeyName = "Category")]
        public string Category = "";

        [LabObject(JsonKeyName = "SubClassify")]
        public string SubClassify = "";

        [LabObject(JsonKeyName = "Introduct")]
        public string objIntroduct = "";

        [LabObject(JsonKeyName = "LuaAgent")]
        public string LuaAgent = "";

        [LabObject(JsonKeyName = "NumberName")]
        public string NumberName = "";

        /// <summary>
        /// 暂时这个值没有什么大意义，下能会是其他用户上传
        /// </summary>
        public string Url = "";

        //上传状态
        public string status = "";

        public float progress; //下载进度

        [LabObject(JsonKeyName = "IsSlave")]
        public bool IsSlave = false;

        [LabObject(JsonKeyName = "IsHidden")]
        public bool IsHidden = false;

        [LabObject(JsonKeyName = "Slaves")]
        public string Slaves = string.Empty;

        [LabObject(JsonKeyName = "IsDrug")]
        public bool IsDrug = false;

        [LabObject(JsonKeyName = "DrugData")]
        public string DrugData = string.Empty;


        /// <summary>
        /// For Name abc this is the store path, then abc plus the standalone suffix, then
        /// /resource/AssetBundle/abc.
        /// </summary>
        public string ABAssetPath {
            get { return ConstantData.LabObjDownStorePath + ObjZipNameWithOutExt + "/resource/AssetBundle/" + Name; }
        }

        public string DescribeFilePath {
            get { return ConstantData.LabObjDownStorePath + ObjZipNameWithOutExt + "/" + Name; }
        }

        /// <summary>
        /// Only the store directory itself; ObjZipFullName supplies the archive name to join to it.
        /// </summary>
        public string ObjZipFilePath {
            get { return ConstantData.LabObjDownStorePath; }
        }

        public string UnPackagePath {
            get { return ConstantData.LabObjDownStorePath + ObjZipNameWithOutExt + "/"; }
        }

        /// <summary>
        /// The package base name plus ConstantData.LabObjZipExt. The base name is Name followed by
        /// LabConstants.PublishStandalone, and the same base also names the unpack folder.
        /// </summary>
        public string ObjZipFullName {
            get { return ObjZipNameWithOutExt + ConstantData.LabObjZipExt; }
        }

        public string ObjZipNameWithOutExt {
            get { return Name + RalvoRo.LabFramework.LabConstants.PublishStandalone; }
        }

        /// <summary>
        /// 药品特有的数据
        /// </summary>
        public RalvoRo.DrugData DrugInfo {
            // Parses DrugData through DrugData.ToObject on each access when IsDrug is set;
            // otherwise returns null.
            get {
                if (IsDrug) {
                    return RalvoRo.DrugData.ToObject(DrugData);
                }

                return null;
            }
        }

        /// <summary>
        /// 便于版本自动升级，添加时需要将之转为简洁格式描述的数据
        /// </summary>
        /// <returns>The lab object unit.</returns>
        public LabObjUnit ToLabObjUnit() {
            // Renames on the way: Name becomes ResourceName, LabObjName becomes Name and ID
            // becomes type. LabObjVersion, MiniLabPlayerVersion, Standalone, CRC, Category and
            // SubClassify are not carried over.
            LabObjUnit labObjUnit = new LabObjUnit {
                ResourceName = Name, //加载路径
                Classificate = classsificate,
                Introduce = objIntroduct,
                Name = LabObjName,
                type = ID,
                LuaAgent = LuaAgent,
                NumberName = NumberName,
                IsSlave = IsSlave,
                IsHidden = IsHidden,
                Slaves = Slaves,
                IsDrug = IsDrug,
                DrugData = DrugData,
            };
            return labObjUnit;
        }

        public override string ToString() {
            return string.Format("[LabObjZip] ID:{0}, Name:{1}, LabObjVersion:{2}, Url:{3}", this.ID, Name, LabObjVersion, Url);
        }
    }
}
