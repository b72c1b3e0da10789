// Stand-in for the DuloGames UI pack's UITab: a Toggle (isOn) that selects a tab page.
namespace UnityEngine.UI
{
    public class UITab : Toggle
    {
    }
}
