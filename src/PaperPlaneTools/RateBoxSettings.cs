/*
 * Carries one boolean option, UseIOSReview, which every new instance starts as false.
 */
using UnityEngine;

namespace PaperPlaneTools {
    public class RateBoxSettings {
        public RateBoxSettings () {
            UseIOSReview = false;
        }

        public bool UseIOSReview { get; set; }
    }
}
