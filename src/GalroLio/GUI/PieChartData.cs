/*
 * Serializable list of named, coloured pie chart samples that raises DataChanged after each
 * replace, clear or highlight change, so listeners can rebuild. TotalValue sums the sample values
 * and skips null entries. Each sample derives its share and its angle in degrees from a total
 * passed in.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace GalroLio.GUI {
  [Serializable]
  public class PieChartData {
    [SerializeField] public List<DataSample> Samples;
    public event Action<PieChartData> DataChanged;

    public void SetData(DataSample[] samples) {
      // A null array is logged and ignored, and the existing samples and listeners are left
      // untouched.
      if (samples == null) {
        Debug.LogError("[PieChartData.SetData]: data sample array is null!");
        return;
      }

      Samples.Clear();
      Samples.AddRange(samples);
      DataChanged?.Invoke(this);
    }

    public void Clear() {
      Samples.Clear();
      DataChanged?.Invoke(this);
    }

    public void SetHighlight(int index, bool highlighted) {
      Samples[index].Highlighted = highlighted;
      DataChanged?.Invoke(this);
    }

    public float TotalValue {
      get {
        float total = 0;
        for (int i = 0; i < Samples.Count; i++) {
          if (Samples[i] == null) continue;
          total += Samples[i].Value;
        }

        return total;
      }
    }

    [Serializable]
    public class DataSample {
      public string Name;
      public float Value;
      public Color Color;
      public bool Highlighted;

      /// <summary>
      /// A value of 25 out of a total of 100 gives 0.25 and 90 degrees. Float division by a zero
      /// total yields infinity or NaN.
      /// </summary>
      public float GetPercentage(float totalValue) => Value / totalValue;
      public float GetAngleRange(float totalValue) => (Value / totalValue) * 360;
    }
  }
}
