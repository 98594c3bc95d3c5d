/*
 * Debug handlers that set save variables to enable the courage branch and five sea routes; they
 * change the variables in memory only and do not call Store.
 */
using LitJson;
using UnityEngine;

namespace Braveland.Book3
{
    public class WorldMapDebugExtras : MonoBehaviour
    {
        public void OnButtonSkillsTap()
        {
            Braveland.GameData.Save.Current.Variables.Data[GameData.Tables.EnableCourageBranch] = true;
        }
        
        public void OnButtonIslandsTap()
        {
            var save = Braveland.GameData.Save.Current;
            save.Variables.Data["sea_breton"] = true;
            save.Variables.Data["sea_barbados"] = true;
            save.Variables.Data["sea_efa"] = true;
            save.Variables.Data["sea_norfolk"] = true;
            save.Variables.Data["sea_tanos"] = true;
        }
    }
}
