/*
 * Holds the archer and target placements set in the inspector for each round and rates each
 * round's shot difficulty from its distance. Awake records the smallest and largest distance
 * across the entries, and normalizedShotDifficultyForRound needs these to scale a round's distance
 * into 0..1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShootingPositions : MonoBehaviour
{

    [Serializable]
    public class GamePosition
    {
        public Transform targetPos;
        public Transform archerPos;

        public bool keepOriginalDistance;
        public float distance = 3f;

        public float distanceForPosition()
        {
            if (keepOriginalDistance) {
                return Vector3.Distance(targetPos.position, archerPos.position);
            } else {
                return distance;
            }
        }
    }

    public List<GamePosition> gamePositions = new List<GamePosition>();
    private Transform MyTransform;

    public float minDistance { get; private set; }
    public float maxDistance { get; private set; }

    public static ShootingPositions instance
    {
        get {
            // Looked up by GameObject name on every access rather than cached.
            return GameObject.Find("ShootingPositions").GetComponent<ShootingPositions>();
        }
    }
    
    private void Awake()
    {

        for (int i = 0; i < gamePositions.Count; i++) {
            var gp = gamePositions[i];

            float distance = gp.distanceForPosition();
            if (i == 0) {
                // The first entry seeds both bounds, so an empty list leaves them at zero.
                minDistance = maxDistance = distance;
            } else if (distance < minDistance) {
                minDistance = distance;
            } else if (distance > maxDistance) {
                maxDistance = distance;
            }
        }
    }

    public GamePosition positionForRound(int round)
    {
        // Rounds cycle through the list: with three positions, round 5 uses index 2, and a
        // negative remainder is clamped to 0.
        return gamePositions[Mathf.Clamp(round % gamePositions.Count,0,gamePositions.Count)];
    }

    public float normalizedShotDifficultyForRound(int round)
    {
        var gamePos = positionForRound(round);
        if (maxDistance == minDistance) {
            return 0f;
        }
        // Example: with bounds 3 and 7, a distance of 5 gives 0.5.
        return (gamePos.distanceForPosition() - minDistance) / (maxDistance - minDistance);
    }
}
