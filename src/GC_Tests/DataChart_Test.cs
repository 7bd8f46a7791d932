using UnityEngine;
using GalroLio.GUI;

namespace GC_Tests {
    public class DataChart_Test : MonoBehaviour {

        [SerializeField]
        private LineChartContainer _chartContainer;

        // Start is called before the first frame update
        void Start() {
            // The container is initialized once in Start and then updated by hand each frame.
            _chartContainer.Initialize();
        }

        // Update is called once per frame
        void Update() {
            _chartContainer.DoUpdate();
        }
    }
}
