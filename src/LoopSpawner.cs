/*
 * Spawns an unparented copy of SpawnPrefab at this object's position and rotation after SpawnDelay
 * seconds, and then again every SpawnEverySeconds, for as long as the Start coroutine runs.
 */
using System.Collections;
using UnityEngine;

public class LoopSpawner : MonoBehaviour
{
  public GameObject SpawnPrefab;
  public float SpawnDelay;
  public float SpawnEverySeconds = 1f;

  private IEnumerator Start()
  {
    yield return new WaitForSeconds(this.SpawnDelay);
    while (true)
    {
      Object.Instantiate<GameObject>(this.SpawnPrefab, this.transform.position, this.transform.rotation);
      yield return new WaitForSeconds(this.SpawnEverySeconds);
    }
  }
}
