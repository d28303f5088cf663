/*
 * Static game helpers: compact coin formatting with one suffix per power of a thousand, moving a
 * transform and all its descendants to one layer, and device vibration gated by the player's shake
 * setting.
 */
using UnityEngine;

namespace Game
{
    public class GameTool
    {
        static public string FormatCoin(decimal coin, int fixNum = 2)
        {
            // Builds the custom format "0." followed by fixNum zeros; for example, fixNum 2 gives
            // "0.00", which always prints two decimals.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("0.");
            for (int i = 0; i < fixNum; ++i )
            {
                sb.Append("0");
            }
            string ret = string.Empty;
            string strFix = sb.ToString();
            // Thresholds are tested from largest down, so the first match picks the biggest
            // suffix. For example, 1234567 passes 1e6, is divided to 1.234567 and prints "1.23m".
            // The decimal separator follows the current culture.
            if (coin >= 1e27m)
            {
                ret = (coin / 1e27m).ToString(strFix) + "ae";
            }
            else if (coin >= 1e24m)
            {
                ret = (coin / 1e24m).ToString(strFix) + "ad";
            }
            else if (coin >= 1e21m)
            {
                ret = (coin / 1e21m).ToString(strFix) + "ac";
            }
            else if (coin >= 1e18m)
            {
                ret = (coin / 1e18m).ToString(strFix) + "ab";
            }
            else if (coin >= 1e15m)
            {
                ret = (coin / 1e15m).ToString(strFix) + "aa";
            }
            else if (coin >= 1e12m)
            {
                ret = (coin / 1e12m).ToString(strFix) + "t";
            }
            else if (coin >= 1e9m)
            {
                ret = (coin / 1e9m).ToString(strFix) + "b";
            }
            else if (coin >= 1e6m)
            {
                ret = (coin / 1e6m).ToString(strFix) + "m";
            }
            else if (coin >= 1e3m)
            {
                ret = (coin / 1e3m).ToString(strFix) + "k";
            }
            else
            {
                // Amounts below 1000, negatives included, get no suffix and no decimals; for
                // example, -5000 prints "-5000".
                ret = coin.ToString("0");
            }

            return ret;
        }
        //转换子物体的Layer
        static public void ChangeLayer(Transform obj, int Layer)
        {
            obj.gameObject.layer = Layer;
            // The array contains obj itself and inactive descendants, hence the child != obj test,
            // which stops a call from recursing on itself.
            Transform[] childs = obj.GetComponentsInChildren<Transform>(true);
            if (null != childs && childs.Length > 0)
            {
                foreach (var child in childs)
                {
                    if (child != obj)
                    {
                        ChangeLayer(child, Layer);
                    }
                }
            }
        }

        static public void DoShake()
        {
            // Reads the setting from ServerDataSystem, so PlayerLocalData must already be
            // assigned.
            if (!ServerDataSystem.GetInstance().PlayerLocalData.ShakeOpen)
            {
                return;
            }
            Handheld.Vibrate();
        }
        
    }
}
