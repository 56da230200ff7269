namespace PelneRix
{
    /// <summary> One row of a three-column pick list. </summary>
    public class ThreeColumnPickerRecord
    {
        /// <summary>
        /// InitForMoldedCase numbers rows 0, 1, 2 in m_Ndx and puts each row's file entry in m_Obj.
        /// </summary>
        public object m_Obj;
        public string m_Col1;
        public string m_Col2;
        public string m_Col3;
        public string m_Extra;
        public string m_FgColor;
        public string m_Combined;
        public int m_Ndx;
    }
}
