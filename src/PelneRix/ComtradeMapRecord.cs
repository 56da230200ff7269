/*
 * Holds one row of a channel mapping: indices into the owning ComtradeMap's analog and digital
 * label lists, which the string properties turn into display text, with "NA" for any index that is
 * unset or out of range.
 */
using System.Windows.Controls;

namespace PelneRix
{
    public class ComtradeMapRecord
    {
        protected ComtradeMap _Map;
        /// <summary>
        /// Each index starts at -1, meaning unassigned, so its label reads "NA" until a caller sets
        /// it.
        /// </summary>
        public int m_Iindex = -1;
        public int m_Vindex = -1;
        public int m_Bindex = -1;

        //--------------------------------------------------------------------------------
        // ComtradeMapRecord
        //--------------------------------------------------------------------------------
        public ComtradeMapRecord(ComtradeMap map,int ndx)
        {
            // Row numbers are one-based, so the record built with ndx 0 shows row 1.
            m_RowIndex = ndx + 1;
            _Map = map;
        }
		 // Properties
        public int m_RowIndex { get; set; }

        public string m_Istring
        {
            get
            {
                return GetLabel(m_Iindex);
            }
        }
        public string m_Vstring
        {
            get
            {
                return GetLabel(m_Vindex);
            }
        }
        public string m_Bstring
        {
            get
            {
                return GetDigitalLabel(m_Bindex);
            }
        }
        public System.Windows.Visibility m_BiVis
        {
            get
            {
                // The argument is true only for rows 1 and 2, which are the records built with ndx
                // 0 or 1.
                return mg.GetVis(m_RowIndex<=2);
            }
        }

        private string GetLabel(int Ndx)
        {
            string sVal = "NA";
            if (Ndx >= 0 && Ndx < _Map.m_SrcChannelLbls.Count)
            {
                sVal = _Map.m_SrcChannelLbls[Ndx];
            }
            return sVal;


        }
        /// <summary>
        /// Reads the digital label list instead of the analog one used by GetLabel, with the same
        /// range check and "NA" fallback.
        /// </summary>
        private string GetDigitalLabel(int Ndx)
        {
            string sVal = "NA";
            if(Ndx>=0&&Ndx< _Map.m_SrcDigitalLbls.Count)
            {
                sVal = _Map.m_SrcDigitalLbls[Ndx];
            }
            return sVal;


        }
    }        
}
