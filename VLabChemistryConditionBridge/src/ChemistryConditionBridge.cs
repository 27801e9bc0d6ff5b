using System;
using System.Collections.Generic;
using LitJson;

namespace VLabChemistryConditionBridge
{
    /// <summary>
    /// Collects what an experiment's steps report: each condition's latest result, the key operations and the faulty
    /// operations, in the order reported, each with the place it happened at. After every report the accept handler
    /// of its kind gets all reports of that kind so far as JSON (an array of {"id", "result" for conditions, "x", "y",
    /// "z"}). One handler a kind; registering again replaces it, unregistering drops it. The evaluation function
    /// (the steps' Lua) is kept for the scoring.
    /// </summary>
    public class ChemistryConditionBridge
    {
        private static ChemistryConditionBridge instance;

        public static ChemistryConditionBridge Instance
        {
            get { return instance ?? (instance = new ChemistryConditionBridge()); }
        }

        private readonly List<Report> conditions = new List<Report>();
        private readonly List<Report> keyOperations = new List<Report>();
        private readonly List<Report> faultyOperations = new List<Report>();

        private Action<string> acceptConditions;
        private Action<string> acceptKeyOperations;
        private Action<string> acceptFaultyOperations;
        private Func<string, object[]> eval;

        private class Report
        {
            public string id;
            public bool? result;
            public float x, y, z;
        }

        public void OnCoditionResultCallback(string conditionId, bool result, float x, float y, float z)
        {
            Report report = conditions.Find(r => r.id == conditionId);
            if (report == null)
                conditions.Add(report = new Report { id = conditionId });
            report.result = result;
            report.x = x;
            report.y = y;
            report.z = z;
            Accept(acceptConditions, conditions);
        }

        public void OnKeyOperationCallback(string keyOperationId, float x, float y, float z)
        {
            keyOperations.Add(new Report { id = keyOperationId, x = x, y = y, z = z });
            Accept(acceptKeyOperations, keyOperations);
        }

        public void OnFaultyOperationCallback(int faultyOperationId, float x, float y, float z)
        {
            OnFaultyOperationCallback(faultyOperationId.ToString(), x, y, z);
        }

        public void OnFaultyOperationCallback(string faultyOperationId, float x, float y, float z)
        {
            faultyOperations.Add(new Report { id = faultyOperationId, x = x, y = y, z = z });
            Accept(acceptFaultyOperations, faultyOperations);
        }

        public void RegisterAcceptConditions(Action<string> action) { acceptConditions = action; }

        public void UnregisterAccpectConditions() { acceptConditions = null; }

        public void RegisterAcceptKeyOperations(Action<string> action) { acceptKeyOperations = action; }

        public void UnregisterAcceptKeyOperations() { acceptKeyOperations = null; }

        public void RegisterAcceptFaultyOperations(Action<string> action) { acceptFaultyOperations = action; }

        public void UnregisterAcceptFaultyOperations() { acceptFaultyOperations = null; }

        public void RegisterEval(Func<string, object[]> func) { eval = func; }

        public void UnregisterEval() { eval = null; }

        private static void Accept(Action<string> accept, List<Report> reports)
        {
            if (accept == null)
                return;
            var writer = new JsonWriter();
            writer.WriteArrayStart();
            foreach (Report report in reports)
            {
                writer.WriteObjectStart();
                writer.WritePropertyName("id");
                writer.Write(report.id);
                if (report.result.HasValue)
                {
                    writer.WritePropertyName("result");
                    writer.Write(report.result.Value);
                }
                writer.WritePropertyName("x");
                writer.Write(report.x);
                writer.WritePropertyName("y");
                writer.Write(report.y);
                writer.WritePropertyName("z");
                writer.Write(report.z);
                writer.WriteObjectEnd();
            }
            writer.WriteArrayEnd();
            accept(writer.ToString());
        }
    }
}
