using System.Collections.Generic;

namespace CS.Data.Left
{
    /// <summary>
    /// Products put into or taken out of the design, by idCode. saveState is true while there are
    /// unsaved changes; a successful save clears it.
    /// </summary>
    public class SelectModeDataDictionary
    {
        static SelectModeDataDictionary dictionary;

        public static SelectModeDataDictionary Instance
        {
            get
            {
                if (dictionary == null)
                {
                    dictionary = new SelectModeDataDictionary();
                }
                return dictionary;
            }
        }

        Dictionary<string, ProduceItemData> modeData = new Dictionary<string, ProduceItemData>();

        public bool saveState { get; set; }

        public void updateDictionary(ProduceItemData data)
        {
            if (data == null || data.idCode == null)
            {
                return;
            }
            modeData[data.idCode] = data;
            saveState = true;
        }

        public void removeModeData(ProduceItemData data)
        {
            if (data == null || data.idCode == null)
            {
                return;
            }
            modeData.Remove(data.idCode);
            saveState = true;
        }
    }
}
