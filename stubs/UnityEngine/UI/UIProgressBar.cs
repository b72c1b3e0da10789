// Stand-in for the DuloGames UI pack's UIProgressBar (no drawing here): keeps its fill amount.
namespace UnityEngine.UI
{
    public class UIProgressBar : MonoBehaviour
    {
        public float fillAmount;
    }
}
