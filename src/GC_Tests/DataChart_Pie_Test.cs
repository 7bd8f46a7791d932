using UnityEngine;
using GalroLio.GUI;

namespace GC_Tests {
    public class DataChart_Pie_Test : MonoBehaviour {

        public PieChartRenderer _chart;
        public PieChartMouseTracker _tracker;

        // Start is called before the first frame update
        void Start() {

            _chart.Initialize();
            // The tracker is handed the chart after the chart is initialized, so the chart must be
            // ready first.
            _tracker.Initialize(_chart);
        }

        // Update is called once per frame
        void Update() {

            // The tracker is polled every frame rather than driven by its own Update.
            _tracker.DoUpdate();
        }

    }
}
