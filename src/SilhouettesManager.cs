using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the silhouettes to match. While not paused it keeps up to simultaneousSilhouettes coming,
/// one each spawnInterval seconds. A silhouette's localEulerAngles.z is the wheelie angle it asks
/// for; it travels towards the bike for travelTime seconds, is handed to PlayerBike and destroyed.
/// </summary>
public class SilhouettesManager : MonoBehaviour {

    public int simultaneousSilhouettes = 1;
    public float spawnInterval = 2f;
    public float travelTime = 3f;
    public float spawnDistance = 10f;

    private List<GameObject> silhouettes = new List<GameObject>();
    private float spawnTimer = 0f;
    private bool isPaused = true;

    void Update() {
        if (isPaused) {
            return;
        }
        spawnTimer -= Time.deltaTime;
        if (spawnTimer <= 0 && silhouettes.Count < simultaneousSilhouettes) {
            SpawnSilhouette();
            spawnTimer = spawnInterval;
        }
        // Each silhouette moves spawnDistance in travelTime seconds and reaches the bike at x = 0.
        foreach (GameObject silhouette in silhouettes.ToArray()) {
            Vector3 position = silhouette.transform.localPosition;
            position.x -= spawnDistance / travelTime * Time.deltaTime;
            silhouette.transform.localPosition = position;
            if (position.x <= 0) {
                silhouettes.Remove(silhouette);
                PlayerBike.instance.CheckSilhouette(silhouette);
                Destroy(silhouette);
            }
        }
    }

    private void SpawnSilhouette() {
        GameObject silhouette = new GameObject("Silhouette");
        silhouette.transform.SetParent(transform);
        silhouette.transform.localPosition = new Vector3(spawnDistance, 0, 0);
        float angle = Random.Range(PlayerBike.instance.lowWheelingThreshold, PlayerBike.instance.topWheelingThreshold);
        silhouette.transform.localEulerAngles = new Vector3(0, 0, angle);
        silhouettes.Add(silhouette);
    }

    public void ResetSpawner() { //Remove coming silhouettes & pause
        foreach (GameObject silhouette in silhouettes) {
            Destroy(silhouette);
        }
        silhouettes.Clear();
        spawnTimer = spawnInterval;
        isPaused = true;
    }

    public void UnpauseSpawner() {
        isPaused = false;
    }
}
