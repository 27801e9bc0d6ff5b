/*
 * Starts the e-book plugin as an on-demand module and adds its framework menu commands. Initialize
 * prepares StateMgr and enters LoadingState. The menu commands pick an image folder and enter
 * ReadState, switch the UI between mobile and PC layouts by closing and reopening dialogs, or
 * start a background thread that logs CPU and memory use.
 */
using System;
using basecode;
using EBookPlugin.EBookState;
using EBookPlugin.Scripts;
using EBookPlugin.Scripts.PediaSearch;
using NDPluginsKit.FrameworkAttribute;
using NDPluginsKit.UISystem;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Tomato.Modularity;
using utils;

namespace EBookWindow
{
	[ModuleAttribute(OnDemand = true, ModuleName = "EBookPlugin")]
	public class EBookWindowModule : IModule
	{
		private const string biologyBookId = "6d36152a-bede-4f4d-8de7-b3ce22f55104";
		private const string historyBookId = "68048fab-b024-4220-bb13-cac31e967e25";

        public void Initialize(System.Object parameter)
        {
			// Init runs before the first EnterState call, so the state manager is prepared when
			// LoadingState starts.
			StateMgr.Instance.Init();
			StateMgr.Instance.EnterState<LoadingState>();
		}

		[FrameworkMenuItem("电子课本/选择图集目录")]
		private static void OpenImageAtlasFolder()
		{
			string path = SelectFolderDialog.Open("Select Folder");
			// A cancelled or empty selection leaves bookResId and the current state unchanged.
			if (!string.IsNullOrEmpty(path))
			{
				// The chosen folder path itself becomes the book resource id before ReadState is
				// entered.
				EBookGlobal.bookResId = path;
				StateMgr.Instance.EnterState<ReadState>();
			}
		}


		/// <summary>
		/// 查看CPU
		/// </summary>
		[FrameworkMenuItem("电子课本/查看CPU")]
		private static void CheckCPU()
		{
			// As a background thread, the endless sampling loop neither blocks the menu call nor
			// keeps the process alive at exit.
			new Thread(CPUCal) { IsBackground = true }.Start();
		}



		/// <summary>
		/// 切换为手机版
		/// </summary>
		[FrameworkMenuItem("电子课本/切换为手机版")]
		private static void Switch2Mobile()
		{
			var list_old = FrameworkUIManager.GetInstance().ListVLBaseDlg;
			var list_new = new List<Type>();
			// Menu bar dialogs stay open; the type of every other open dialog is recorded first,
			// so the close loop works from its own list.
			foreach (var item in list_old)
			{
				var type = item.GetType();
				if (!type.Name.Contains("DlgMenuBar"))
				{
					list_new.Add(type);
				}
			}
			foreach (var item in list_new)
			{
				// Every recorded dialog is closed before the folder changes, so the reopened
				// copies are loaded from the new folder.
				FrameworkUIManager.GetInstance().CloseWnd(item);
			}
			EBookUtils.isMobile = true;
			FrameworkUIManager.GetInstance().SetUIFolder("Mobile");
			foreach (var item in list_new)
			{
				FrameworkUIManager.GetInstance().OpenWnd(item);
			}
		}

		/// <summary>
		/// 切换为PC版
		/// </summary>
		[FrameworkMenuItem("电子课本/切换为PC版")]
		private static void Switch2PC()
		{
			var list_old = FrameworkUIManager.GetInstance().ListVLBaseDlg;
			var list_new = new List<Type>();
			foreach (var item in list_old)
			{
				var type = item.GetType();
				if (!type.Name.Contains("DlgMenuBar"))
				{
					list_new.Add(type);
				}
			}
			foreach (var item in list_new)
			{
				FrameworkUIManager.GetInstance().CloseWnd(item);
			}
			EBookUtils.isMobile = false;
			// An empty folder name is what this command passes for the PC layout.
			FrameworkUIManager.GetInstance().SetUIFolder("");
			foreach (var item in list_new)
			{
				FrameworkUIManager.GetInstance().OpenWnd(item);
			}
		}

		private static void CPUCal()
		{
			// 获得当前进程并赋值给pCurrentProcess
			Process pCurrentProcess = Process.GetCurrentProcess();
			// 初始化cpuTime为0
			TimeSpan pCuprocessorTimeBeforeTicks = TimeSpan.Zero;
			// 设置检测时间间隔
			int process_rescing_time = 1000;
			// The loop has no exit, so sampling lasts until the process ends.
			while (true) // 永远循环
			{
				// 获取当前进程的CPU运行时间
				TimeSpan processorTimeAtLastIterate = pCurrentProcess.TotalProcessorTime;
				// 计算cpu使用率
				double pCuvalue = (processorTimeAtLastIterate - pCuprocessorTimeBeforeTicks).TotalMilliseconds / process_rescing_time / Environment.ProcessorCount * 100;
				// 设置当前进程的CPU运行时间赋值给pCuprocessorTimeBeforeTicks，供下一次计算用
				pCuprocessorTimeBeforeTicks = processorTimeAtLastIterate;
 
				Console.WriteLine("{0}:{1}  {2:N}KB CPU使用率：{3}",
					pCurrentProcess.ProcessName,
					"工作集(进程类)",
					pCurrentProcess.WorkingSet64 / 1024,
					pCuvalue);
				// The sleep sets the interval that the formula above divides by.
				Thread.Sleep(process_rescing_time);
			}
		}
	}
}
