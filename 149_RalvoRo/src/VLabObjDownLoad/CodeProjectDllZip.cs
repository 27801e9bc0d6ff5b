/*
 * Holds the version, name and url strings of one downloadable assembly package. Each field is
 * tagged with a RalvoRo.LabObject attribute whose JsonKeyName equals the field name, and each
 * defaults to empty.
 */
namespace VLabObjDownLoad
{
    //下载实验实验相关程序集的配置
    public class CodeProjectDllZip
    {
        [RalvoRo.LabObject(JsonKeyName = "version")]
        //版本号
        public string version = "";
        [RalvoRo.LabObject(JsonKeyName = "name")]
        //名字
        public string name = "";
        [RalvoRo.LabObject(JsonKeyName = "url")]
        //URL
        public string url = "";
    }
}
