/*
 * Batch-converts the PowerPoint files in data\ppt under the working directory into PNG images, one
 * numbered image per slide. Each deck gets its own folder under the Temp cache, named after the
 * file without its extension. PPTImg drives PowerPoint through COM to export the slides, and
 * CreateResultFile then writes a result.txt status marker into that folder. The first failure
 * writes "faild" for that deck, shows a message box and ends the whole run.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.PowerPoint;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;

namespace pptToPic
{
    class Program
    {
        static void Main(string[] args)
        {
            string cachePath = Environment.CurrentDirectory + "\\data\\utils\\PPTConveter\\Temp";
            string pptFilePath = Environment.CurrentDirectory + "\\data\\ppt\\";

            checkDir(cachePath);
            checkDir(pptFilePath);

            Console.WriteLine("png : " + cachePath);
            Console.WriteLine("ppt : " + pptFilePath);
            // The "*.ppt" pattern is passed to DirectoryInfo.GetFiles, which on Windows also
            // matches longer extensions that begin with the three given letters, so .pptx files
            // are listed too.
            foreach (string pptUrl in GetFileNameByType(pptFilePath, "ppt"))
            {
                // ".pptx" must be removed before ".ppt"; for example, "deck.pptx" becomes "deck",
                // while the opposite order would leave "deckx".
                string filename = pptUrl.Replace(".pptx", "").Replace(".ppt", "");
                checkDir(cachePath + "\\" + filename);
                string imgPath = cachePath + "\\" + filename + "\\";
                string resultPath = imgPath + "result.txt";
                try
                {
                    PPTImg(pptFilePath + pptUrl, imgPath);
                    CreateResultFile(resultPath, "success");
                }
                catch (Exception e)
                {
                    // Returning here skips every file after the one that failed, but folders and
                    // markers already written for earlier files are kept.
                    CreateResultFile(resultPath, "faild");
                    MessageBox.Show("请检测是否安装office或者Office正在被使用中");
                    return;
                }
            }

        }


        /// <summary>
        /// 创建结果文件；
        /// </summary>
        /// <param name="filePath"></param>
        static void CreateResultFile(string filePath, string status)
        {

            // FileMode.Create overwrites an existing result.txt, so the file holds only the status
            // from the latest attempt.
            FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);//创建写入文件     
            StreamWriter sw = new StreamWriter(fs);
            //  开始写入
            sw.WriteLine(status);
            //  关闭流
            sw.Close();
            fs.Close();
        }

        /// <summary>
        /// 检查路径是否存在文件夹；
        /// </summary>
        /// <param name="url">路径</param>
        public static bool checkDir(string url)
        {
            // Any exception from the existence check or from creating the folder is turned into a
            // false return instead of being thrown.
            try
            {
                bool IsDir = Directory.Exists(url);
                if (!IsDir)
                {
                    Directory.CreateDirectory(url);
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
            
        }


        /// <summary>
        /// 遍历某一个文件夹下指定类型的所有文件。
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static List<string> GetFileNameByType(string url, string type)
        {
            // Returns bare file names without the folder, so callers must add the folder path back
            // themselves. A missing folder or a blank type gives an empty list.
            Console.WriteLine("GetFileURL : " + url + "  FireType : " + type);
            DirectoryInfo theFolder = new DirectoryInfo(url);
            List<string> imgPath = new List<string>();
            //遍历文件夹
            if (theFolder.Exists && type.Trim() != string.Empty)
            {
                FileInfo[] listfiles = theFolder.GetFiles("*." + type);
                foreach (FileInfo l in listfiles)
                {
                    imgPath.Add(l.Name);
                }
            }
            //返回结果集
            return imgPath;
        }


        /// <summary>
        /// Creates the COM object registered under the given CLSID and casts it to the PowerPoint
        /// Application interface.
        /// </summary>
        private static void PPTImg(string pptPath, string imgPath)
        {
            //获取并创建PPT进程对象 
            Microsoft.Office.Interop.PowerPoint.Application app
            = (Microsoft.Office.Interop.PowerPoint.Application)System.Activator.CreateInstance(
            System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));

            // The last flag opens the presentation without a window.
            Microsoft.Office.Interop.PowerPoint.Presentation pptPresentation = app.Presentations.Open(
                pptPath,
                Microsoft.Office.Core.MsoTriState.msoFalse,
                Microsoft.Office.Core.MsoTriState.msoFalse,
                Microsoft.Office.Core.MsoTriState.msoFalse
                );
            int slidecount = 0;
          
            foreach (Slide slide in pptPresentation.Slides)
            {
                slidecount++;

                // Slides are numbered from 1 in enumeration order, so a three-slide deck gives
                // 1.png, 2.png and 3.png in imgPath.
                slide.Export(imgPath + string.Format("{0}.png", slidecount.ToString()), "png", 0, 0);
            }
            // Close and Quit are reached only if every export succeeds, because an exception skips
            // them.
            pptPresentation.Close();
            app.Quit();
            GC.Collect();
        }


        /// <summary>
        /// 查看是否安装了Office套件；
        /// </summary>
        /// <returns></returns>
        static bool HasInstallOffice()
        {
            // The empty entry checks the unversioned registry path, and the other entries check
            // each versioned subkey.
            string[] officeVersion = new string[] { "", "12.0\\", "13.0\\", "14.0\\", "15.0\\", "16.0\\" };
            bool officeResult = false;
            foreach (string v in officeVersion)
            {
                RegistryKey key1 = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Office\\" + v + "PowerPoint\\InstallRoot\\");
                // The loop never breaks early, so the result is true if any one of the listed keys
                // points to a folder that contains POWERPNT.exe.
                if (key1 != null && System.IO.File.Exists(key1.GetValue("Path").ToString() + "POWERPNT.exe"))
                {
                    officeResult = true;
                }
            }
            return officeResult;
        }
    }
}
