/*
 * Bridges a chemistry step action to Lua. Lua reports condition results, key operations and faulty
 * operations; each report is logged and forwarded to an IChemistryStepAction resolved lazily from
 * the Autofac container. Lua functions can also be registered to receive strings for conditions,
 * key operations and faulty operations. Each Lua registration is wrapped in an Action<string> kept
 * in a field; that field blocks a second registration and is cleared by the matching Unregister
 * call. The constructor registers Eval with the action so the action can run Lua expressions in
 * the owner's Lua state.
 */
using System;
using LanteVia;
using AgentAttributeInCSharp;
using Autofac;
using NLua;

namespace AgentSystemExtension
{
    public class AgentComponent_ChemistryStep : AgentSystem.AgentComponentBase, IChemistryStepAction
    {
        /// <summary>
        /// One cached wrapper per kind; a non-null field means a Lua function is already registered
        /// for that kind.
        /// </summary>
        private Action<string> acceptCondtionsAction;
        private Action<string> acceptKeyOperationsAction;
        private Action<string> acceptFaultyOperationsAction;

        private IChemistryStepAction _action;
        /// <summary>
        /// Resolved on first access and then cached; the constructor's RegisterEvalFunc call is the
        /// first access, so the container is queried while this component is still being
        /// constructed.
        /// </summary>
        public IChemistryStepAction action => _action ?? (_action = Autofac.DependencyInjection.Container.Resolve<IChemistryStepAction>());

        /// <summary>
        /// Eval stays registered for the component's lifetime unless UnregisterEvalFunc is called;
        /// this class never calls it itself.
        /// </summary>
        public AgentComponent_ChemistryStep()
        {
            RegisterEvalFunc(Eval);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public void OnConditionResult(string conditionId, bool result, float x = 0, float y = 0, float z = 0)
        {
            // Logs the call and then forwards it; x, y and z default to 0 when Lua leaves out the
            // position.
            UnityEngine.Debug.LogFormat("[AC ChemisteryStep OnConditionResult id = {0}, result = {1}, pos = ({2}, {3}, {4})]",
                conditionId, result, x, y, z);
            action.OnConditionResult(conditionId, result, x, y, z);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public void OnKeyOperation(string keyOperationId, float x = 0, float y = 0, float z = 0)
        {
            UnityEngine.Debug.LogFormat("[AC ChemisteryStep OnKeyOperation id = {0}, pos = ({1}, {2}, {3})]",
                keyOperationId, x, y, z);
            action.OnKeyOperation(keyOperationId, x, y, z);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public void OnFaultyOperation(int faultyOperationId, float x = 0, float y = 0, float z = 0)
        {
            UnityEngine.Debug.LogFormat("[AC ChemisteryStep OnFaultyOperation id = {0}, pos = ({1}, {2}, {3})]",
                faultyOperationId, x, y, z);
            action.OnFaultyOperation(faultyOperationId, x, y, z);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public void RegisterAcceptConditions(LuaFunction luaFunc)
        {
            // Only the first Lua function is registered; later calls are ignored until
            // UnregisterAcceptConditions clears the field.
            if (acceptCondtionsAction == null)
            {
                // The closure captures luaFunc; if it was null at registration, every callback
                // logs an error instead of calling Lua.
                acceptCondtionsAction = allConditionsJsonData =>
                {
                    if (luaFunc != null)
                    {
                        // Lua receives the owner's instance table first and the string second.
                        luaFunc.Call(Owner.insTable, allConditionsJsonData);
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("[AC ChemistryStep RegisterAcceptConditions lua function is null.]");
                    }
                };
                // Calls the Action<string> overload below, which hands the wrapper to the step
                // action.
                RegisterAcceptConditions(acceptCondtionsAction);
            }
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public void UnregisterAcceptConditions()
        {
            // Tells the action first, then clears the field so that a later
            // RegisterAcceptConditions call can install a new Lua function.
            action.UnregisterAcceptConditions();
            acceptCondtionsAction = null;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public void RegisterAcceptKeyOperations(LuaFunction luaFunc)
        {
            // Same one-registration rule as RegisterAcceptConditions.
            if (acceptKeyOperationsAction == null)
            {
                acceptKeyOperationsAction = allKeyOperationJsonData =>
                {
                    if (luaFunc != null)
                    {
                        luaFunc.Call(Owner.insTable, allKeyOperationJsonData);
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("[AC ChemistryStep RegisterAcceptKeyOperations lua function is null.]");
                    }
                };
                RegisterAcceptKeyOperations(acceptKeyOperationsAction);
            }
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public void UnregisterAcceptKeyOperations()
        {
            // Same order as UnregisterAcceptConditions: the action is told first, then the field
            // is cleared.
            action.UnregisterAcceptKeyOperations();
            acceptKeyOperationsAction = null;
        }

        public void RegisterAcceptKeyOperations(Action<string> acceptKeyOperationsAction)
        {
            action.RegisterAcceptKeyOperations(acceptKeyOperationsAction);
        }

        public void RegisterAcceptConditions(Action<string> acceptConditionsAcction)
        {
            action.RegisterAcceptConditions(acceptConditionsAcction);
        }

        public void RegisterEvalFunc(Func<string, object[]> func)
        {
            action.RegisterEvalFunc(func);
        }

        public void UnregisterEvalFunc()
        {
            action.UnregisterEvalFunc();
        }

        /// <summary>
        /// Runs the expression in the owner's Lua state and returns its results; on an exception it
        /// logs only the message and returns null, so a null result from the action's side means
        /// the evaluation failed.
        /// </summary>
        private object[] Eval(string expression)
        {
            try
            {
                return Owner._lua.DoString(expression);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogErrorFormat(
                    "AgentComponent_ChemistryStepConditionCompare Eval error = {0}.", e.Message);
                return null;
            }
        }

        public void OnFaultyOperation(string faultyOperationId, float x = 0, float y = 0, float z = 0)
        {
            
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public void RegisterAcceptFaultyOperations(LuaFunction luaFunc)
        {
            UnityEngine.Debug.Log("[AC ChemisteryStep RegisterAcceptFaultyOperations]");
            // Same single-registration guard as the other two kinds.
            if (acceptFaultyOperationsAction == null)
            {
                acceptFaultyOperationsAction = allFaultyOperationJson =>
                {
                    if (luaFunc != null)
                    {
                        luaFunc.Call(Owner.insTable, allFaultyOperationJson);
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("[AC ChemistryStep RegisterAcceptKeyOperations lua function is null.]");
                    }
                };
                RegisterAcceptFaultyOperations(acceptFaultyOperationsAction);
            }
        }
        public void RegisterAcceptFaultyOperations(Action<string> acceptFaultyOperationAction)
        {
            action.RegisterAcceptFaultyOperations(acceptFaultyOperationAction);
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public void UnregisterAcceptFaultyOperations()
        {
            // Clears the guard field after the action is told, so that a new Lua function can be
            // registered afterwards.
            action.UnregisterAcceptFaultyOperations();
            acceptFaultyOperationsAction = null;
        }
    }
}
