/*
 * Lets callers report condition results, key operations and faulty operations with x, y, z
 * coordinates. It also registers callbacks for accepted conditions, key operations and faulty
 * operations, plus an evaluation function; each Unregister call takes no argument.
 */
using System;
namespace LanteVia
{
	public interface IChemistryStepAction
	{
		void RegisterEvalFunc(Func<string,object[]> func);
		void UnregisterEvalFunc();

		void OnConditionResult(string conditionId, bool result, float x, float y, float z);

		/// <summary>
		/// 消息关键操作
		/// </summary>
		void OnKeyOperation(string keyOperationId, float x, float y, float z);

		/// <summary>
		/// Faulty operations can be reported by an int ID or by a string ID through two overloads.
		/// </summary>
		void OnFaultyOperation(int faultyOperationId,float x,float y,float z);

		void OnFaultyOperation(string faultyOperationId, float x, float y, float z);

		void RegisterAcceptConditions(Action<string> acceptConditionsAcction);

		void UnregisterAcceptConditions();

		void RegisterAcceptKeyOperations(Action<string> acceptKeyOperationsAction);

		void UnregisterAcceptKeyOperations();

		void RegisterAcceptFaultyOperations(Action<string> acceptFaultyOperationAction);

		void UnregisterAcceptFaultyOperations();
	}
}
