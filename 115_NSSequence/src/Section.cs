namespace NS_Sequence
{
    ///<summary>
    /// 分段: a named frame range of a SequenceMgr, played on its own or in an order (119's SectionRunner).
    ///</summary>
    public class Section
    {
        public string name = "";
        public int beginFrame;
        public int endFrame;

        public Section()
        {
        }

        public Section(string name, int beginFrame, int endFrame)
        {
            this.name = name;
            this.beginFrame = beginFrame;
            this.endFrame = endFrame;
        }
    }
}
