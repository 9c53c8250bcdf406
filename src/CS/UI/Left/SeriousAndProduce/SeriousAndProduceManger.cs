/*
 * Fills the left-side series and product panels for one category. showPanel looks up the
 * category's item list on the LoadProduceAndSeriousData singleton. It then hands that list's
 * series items to the child SeriousManager and its product items to the child ProduceManager.
 * Awake must have found those child components first.
 */
using DevelopEngine;
using UnityEngine;
using CS.UI.Left.SeriousAndProduce.Serious;
using CS.UI.Left.SeriousAndProduce.Produce;

namespace CS.UI.Left.SeriousAndProduce
{
    public class SeriousAndProduceManger : MonoSingleton<SeriousAndProduceManger>
    {
        /// <summary>
        /// Either field stays null if no child carries that component, and showPanel then skips
        /// that panel.
        /// </summary>
        private SeriousManager seriousManager;
        private ProduceManager produceManager;
        private string currentPanelID;
        private void Awake()
        {
            seriousManager = gameObject.transform.GetComponentInChildren<SeriousManager>();
            produceManager = gameObject.transform.GetComponentInChildren<ProduceManager>();
        }
        public void showPanel(ProduceTypeEnum type)
        {
            // Recorded before the load check, so the requested category is kept even when nothing
            // is shown.
            this.currentPanelID = type.ToString();
            // Until the data has loaded the call does nothing, and it has to be called again
            // afterwards.
            if(!Data.Left.LoadProduceAndSeriousData.Instance().LoadDataBol)
            {
                return;
            }
            Data.Left.SeriousAndProduceItemList targetObj = null;
            // For example, window maps to the doorsWindows list; any other enum value leaves
            // targetObj null.
            switch (type)
            {
                case ProduceTypeEnum.window:
                    targetObj = Data.Left.LoadProduceAndSeriousData.Instance().doorsWindows;    
                    break;
                case ProduceTypeEnum.environment:
                    targetObj = Data.Left.LoadProduceAndSeriousData.Instance().environment;
                    break;
                case ProduceTypeEnum.product:
                    targetObj = Data.Left.LoadProduceAndSeriousData.Instance().products;
                    break;
                case ProduceTypeEnum.decoration:
                    targetObj = Data.Left.LoadProduceAndSeriousData.Instance().decoration;
                    break;
                default:
                    break;
            }
            // Covers both the default case and a category whose list is not set.
            if(targetObj == null)
            { 
                return;
            }
            if(seriousManager)
            {
                seriousManager.setSerious(targetObj.SeriousItemList);
            }
            if(produceManager)
            {
                produceManager.SetProduce(targetObj.ProduceItemList);
            }

        }



    }
}
