using UnityEngine;
using GalroLio.GUI;

namespace GC_Tests {
    public class MarketPanel_Test : MonoBehaviour {

        public MarketPanel _panel;

        // Start is called before the first frame update
        void Start() {

            // Both dependencies are null, so only panel code that does not touch them can run
            // here.
            _panel.Initialize(null, null);
        }

        // Update is called once per frame
        void Update() {

            _panel.DoUpdate();
        }
    }
}
