/*
 * Gives the Player singleton its money, gems and XP Text labels in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatsLabels : MonoBehaviour
{
    public Text moneyLabel;
    public Text gemsLabel;
    public Text xpLabel;

    void Awake()
    {
        Player.Instance.MoneyLabel = moneyLabel;
        Player.Instance.GemsLabel = gemsLabel;
        Player.Instance.XPLabel = xpLabel;
    }
}
