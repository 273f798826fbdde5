/*
 * Gives a spawn position chosen at random, with equal chance, from the serialized spawn points.
 */
using UnityEngine;

namespace Survival.Management
{
    public class GameManager : Singleton<GameManager>
    {
        [SerializeField]
        Transform[] SpawnPoints;

        public Vector3 GetSpawnPosition()
        {
            return SpawnPoints[Random.Range(0, SpawnPoints.Length)].position;
        }
    }
}
