// Stand-in for the PaperPlaneTools RateBox asset (the rating prompt): no store page; the prompt is logged and shown only once per install.
namespace PaperPlaneTools
{
    public class RateBox
    {
        // PlayerPrefs key, 1 once the prompt has been shown.
        public const string ShownKey = "PaperPlaneTools.RateBox.shown";

        private static RateBox instance;

        // Test hook, not in the asset: Show calls.
        public static int shows;

        // Set here rather than by initializers so that a test reset re-running this constructor
        // sets every field (the compiler drops initializers that only store default values).
        static RateBox()
        {
            instance = null;
            shows = 0;
        }

        public static RateBox Instance
        {
            get
            {
                if (instance == null)
                    instance = new RateBox();
                return instance;
            }
        }

        // True until the prompt has been shown once.
        public bool CheckConditionsAreMet()
        {
            return UnityEngine.PlayerPrefs.GetInt(ShownKey, 0) == 0;
        }

        public void Show()
        {
            shows++;
            UnityEngine.PlayerPrefs.SetInt(ShownKey, 1);
            UnityEngine.Debug.Log("[RateBox] rating prompt shown");
        }
    }
}
