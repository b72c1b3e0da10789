// Stand-in for the DuloGames UI pack's UIWindow (no drawing here): Show, Hide and Toggle keep a shown state;
// the GameObject stays active, as callers look windows up with GameObject.Find after hiding them.
namespace UnityEngine.UI
{
    public class UIWindow : MonoBehaviour
    {
        /// <summary>The shown state; a scene sets false for a window that starts hidden.</summary>
        public bool IsVisible = true;

        public void Show()
        {
            IsVisible = true;
        }

        public void Hide()
        {
            IsVisible = false;
        }

        public void Toggle()
        {
            IsVisible = !IsVisible;
        }
    }
}
