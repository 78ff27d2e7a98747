/*
 * Adds amounts to the lifetime gold total kept in TotalGoldData. The additions stay in memory
 * until SaveProfile writes that data.
 */
using System.Numerics;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;

namespace GalaxyMerge.Controllers
{
    public class GoldEarningController : SingletonBehaviour<GoldEarningController>, IGlobalControllerListener
    {
        public void AddTotalGold(BigInteger amount)
        {
            TotalGoldData.Data.TotalGold.Increment(amount);
        }

        public void Init(GlobalController controller)
        {
        }

        public void Prepare()
        {
        }

        public void DoUpdate()
        {
        }

        public void SaveProfile()
        {
            TotalGoldData.Save();
        }
    }
}
