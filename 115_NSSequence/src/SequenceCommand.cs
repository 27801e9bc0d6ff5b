/*
 * Holds an execute delegate and an undo delegate passed to the constructor; Execute and Undo just
 * invoke them, so an action can be run and later reversed.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
namespace NS_Sequence
{
	// Command模式的基类
	public class SequenceCommand
	{
		protected Action m_executeAction;		// 封装执行方法
		protected Action m_undoAction;      // 封装撤消方法
		public string m_CommandName;        // 指令名字

		// 构造，将操作接收者处理过的命令
		public SequenceCommand(Action execute, Action undo)
		{
			m_executeAction = execute;
			m_undoAction = undo;
		}

		~SequenceCommand()
		{

		}

		// 此方法执行子类对象命令
		public virtual void Execute()
		{
			// If the constructor got null here, the call does nothing.
			m_executeAction?.Invoke();
		}

		// 此方法执行撤消命令
		public virtual void Undo()
		{
			m_undoAction?.Invoke();
		}

	}

}
