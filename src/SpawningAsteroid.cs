/*
 * Every SpawnEvery seconds, clones the asteroid prefab as a child of this object, on this object's
 * layer, with a random position offset and scale.
 */
using System;
using UnityEngine;

public class SpawningAsteroid : MonoBehaviour
{
  public GameObject asteroid;
  public GameObject backdrop;
  public float spawnPositionRand;
  public float SpawnEvery;
  public float spawnScaleRand;
  
  private float mLastSpawnTime;

  private void Start()
  {
    mLastSpawnTime = Time.time;
  }

  private void Update()
  {
    if (Time.time - mLastSpawnTime > SpawnEvery) {
      Spawn();
    }
  }

  public static void SetLayerRecursively(GameObject go, int layerNumber) {
    // Passing true includes inactive children as well.
    foreach (Transform trans in go.GetComponentsInChildren<Transform>(true)) {
      trans.gameObject.layer = layerNumber;
    }
  }

  private void Spawn()
  {
    mLastSpawnTime = Time.time;
    GameObject inst = (GameObject)UnityEngine.Object.Instantiate(asteroid);
    SetLayerRecursively(inst, gameObject.layer);
    inst.transform.position += UnityEngine.Random.insideUnitSphere * spawnPositionRand;
    // The scale falls uniformly within 1 ± spawnScaleRand; for example, 0.2 gives a range of 0.8
    // to 1.2.
    float scale = 1.0f + UnityEngine.Random.value * spawnScaleRand * 2.0f - spawnScaleRand;
    inst.transform.localScale *= scale;
    inst.transform.parent = gameObject.transform;
  }
}
