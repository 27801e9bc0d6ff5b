/*
 * Forwards every step event and every handler registration or removal to the shared
 * ChemistryConditionBridge.Instance, so code holding an IChemistryStepAction reaches the bridge
 * without referencing it. The class keeps no state of its own.
 */
using VLabChemistryConditionBridge;

namespace LanteVia
{
    [Autofac.Register(Singleton = true)]
    public class ChemistryStepAction : IChemistryStepAction
    {
        public ChemistryStepAction() { }
        ~ChemistryStepAction() { }

        /// <summary>
        /// The condition id, its result and the x, y, z values go to the bridge unchanged; no
        /// checking happens here.
        /// </summary>
        public void OnConditionResult(string conditionId, bool result, float x, float y, float z)
        {
            ChemistryConditionBridge.Instance.OnCoditionResultCallback(conditionId,result,x,y,z);
        }

        /// <summary>
        /// Numeric-id overload; the string overload below reaches the bridge's string overload of
        /// OnFaultyOperationCallback.
        /// </summary>
        public void OnFaultyOperation(int faultyOperationId, float x, float y, float z)
        {
            ChemistryConditionBridge.Instance.OnFaultyOperationCallback(faultyOperationId,x,y,z);
        }

        public void OnFaultyOperation(string faultyOperationId, float x, float y, float z)
        {
            ChemistryConditionBridge.Instance.OnFaultyOperationCallback(faultyOperationId, x, y, z);
        }

        public void OnKeyOperation(string keyOperationId, float x, float y, float z)
        {
            ChemistryConditionBridge.Instance.OnKeyOperationCallback(keyOperationId, x, y, z);
        }

        /// <summary>
        /// No reference to the handler is kept here, so only the bridge decides how long it stays
        /// active.
        /// </summary>
        public void RegisterAcceptConditions(System.Action<string> acceptConditionsAction)
        {
            ChemistryConditionBridge.Instance.RegisterAcceptConditions(acceptConditionsAction);
        }

        public void RegisterAcceptFaultyOperations(System.Action<string> acceptFaultyOperationAction)
        {
            ChemistryConditionBridge.Instance.RegisterAcceptFaultyOperations(acceptFaultyOperationAction);
        }

        public void RegisterAcceptKeyOperations(System.Action<string> acceptKeyOperationsAction)
        {
            ChemistryConditionBridge.Instance.RegisterAcceptKeyOperations(acceptKeyOperationsAction);
        }

        /// <summary>
        /// The function maps a string to an object array; the bridge alone decides when it is
        /// called.
        /// </summary>
        public void RegisterEvalFunc(System.Func<string, object[]> func)
        {
            ChemistryConditionBridge.Instance.RegisterEval(func);
        }

        /// <summary>
        /// There is no handler parameter, so this call cannot single out one particular earlier
        /// registration.
        /// </summary>
        public void UnregisterAcceptConditions()
        {
            ChemistryConditionBridge.Instance.UnregisterAccpectConditions();
        }

        public void UnregisterAcceptFaultyOperations()
        {
            ChemistryConditionBridge.Instance.UnregisterAcceptFaultyOperations();
        }

        public void UnregisterAcceptKeyOperations()
        {
            ChemistryConditionBridge.Instance.UnregisterAcceptKeyOperations();
        }

        public void UnregisterEvalFunc()
        {
            ChemistryConditionBridge.Instance.UnregisterEval();
        }
    }
}
