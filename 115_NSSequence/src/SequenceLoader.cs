namespace NS_Sequence
{
    /// <summary>
    /// Base of a host's loader of scene sequence data (118's Sequence3DPLoader): where the sequences are saved,
    /// and the calls a host makes to load a scene's sequence data (the callback told when all of it has loaded),
    /// give the current data, save it and clear it. The host's loader does the work.
    /// </summary>
    public class SequenceLoader
    {
        public delegate void AllSequenceLoadFinish(bool bSuccess);

        protected AllSequenceLoadFinish cbAllSequenceLoadFinish;

        public string SavePath { get; private set; }

        public SequenceLoader(string savePath)
        {
            SavePath = savePath;
        }

        public virtual void LoadSequenceData(string data = null, AllSequenceLoadFinish delAllSequenceLoadFinish = null)
        {
            cbAllSequenceLoadFinish = delAllSequenceLoadFinish;
        }

        public virtual string GetCurrentSequenceData()
        {
            return null;
        }

        public virtual void SaveSeuqenceData() { }

        public virtual void ClearSequenceData() { }
    }
}
