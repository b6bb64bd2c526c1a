/*
 * Runs a checkpoint race for several vehicles. One checkpoint object is created on activation, and
 * its hit callback counts collections per player; the first player to reach the target count
 * finishes the game. On activation, a grid of downward raycasts over the tagged ground box builds
 * a list of flat spawn points. After each collection, UpdateGame waits a short delay and then
 * moves the checkpoint to a random point, preferring points far from vehicles and from its last
 * spot. Per-player totals and pending score deltas live in two arrays sized by the active car
 * count, and the score and end-ranking methods read them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BajaMultiplayerGameMode", menuName = "Multiplayer Game Mode/Baja")]
public class BajaMultiplayerGameMode : BaseMultiplayerGameMode
{
    [SerializeField] private string groundTag = "Ground";
    [SerializeField] private LayerMask groundMask;
    [SerializeField] private LayerMask vehicleMask;
    [SerializeField] private CollectibleBaja checkpointPrefab;
    /// <summary>
    /// Collections one player needs before FinishGame is called; GetPlayerScore also shows it as
    /// the denominator, e.g. "3/10".
    /// </summary>
    [SerializeField] private int targetCheckpoints = 10;

    /// <summary>
    /// Per-player totals indexed by player index, reallocated as zeros by ResetCollectedCheckpoints
    /// on activate, deactivate and ResetGame.
    /// </summary>
    [NonSerialized] private int[] collectedCheckpoints;
    /// <summary>
    /// Collections not yet reported to the HUD; GetPlayerScoreChange reads each entry and sets it
    /// back to zero.
    /// </summary>
    [NonSerialized] private int[] collectedCheckpointsChange;
    /// <summary>
    /// Sample points per axis, so 30 gives up to 900 ground raycasts in GenerateSpawnPositions.
    /// </summary>
    private int gridSize = 30;
    [NonSerialized] private List<Vector3> spawnPositions = new List<Vector3>();
    /// <summary>
    /// Set when the checkpoint must move; UpdateGame moves it once the cooldown has passed and then
    /// clears the flag.
    /// </summary>
    [NonSerialized] private bool spawnCheckpoint;
    private float checkpointSpawnCooldown = 0.1f;
    [NonSerialized] private CollectibleBaja checkpoint;
    /// <summary>
    /// Seconds accumulated while a move is pending, compared against checkpointSpawnCooldown.
    /// </summary>
    [NonSerialized] private float timer;

    private void OnEnable()
    {
        // Sets Mode when the asset loads, so the setup screen's lookup by Mode and the
        // score-header key built in Initialize both see Baja.
        Mode = MultiplayerModeName.Baja;
    }

    protected override void OnActivate()
    {
        // The arrays must exist before the checkpoint can be hit, since the hit handler indexes
        // them.
        ResetCollectedCheckpoints();
        GenerateSpawnPositions();

        // The checkpoint must exist before the loop below, because the markers follow its
        // transform; it only leaves its initial position when UpdateGame moves it.
        SpawnCheckpoint();

        // On every active car's camera, existing markers are hidden and one white marker is added
        // for the checkpoint.
        for (int i = 0; i < carManager.ActiveCarCount; i++)
        {
            var vehicle = carManager.GetVehicleParent(i);
            vehicle.CameraController.SetAllMarkersVisible(false);
            vehicle.CameraController.AddMarker(checkpoint.transform, Color.white);
        }

        // Requests the first move, which happens once UpdateGame has accumulated more than the
        // cooldown.
        spawnCheckpoint = true;
    }

    protected override void OnDeactivate()
    {
        ResetCollectedCheckpoints();

        RemoveCheckpoint();
    }

    protected override void OnFinished()
    {
        RemoveCheckpoint();
    }

    public override void ResetGame()
    {
        ResetCollectedCheckpoints();

        RemoveCheckpoint();
    }

    public override void UpdateGame()
    {
        // Between a move and the next collection, nothing runs here.
        if (!spawnCheckpoint)
        {
            return;
        }

        timer += Time.deltaTime;

        // Delay
        if (timer > checkpointSpawnCooldown)
        {
            timer = 0;
            // GetFreeSpawnPosition measures candidates against the checkpoint's current position,
            // so it has to run before the move.
            checkpoint.MoveTo(GetFreeSpawnPosition());

            spawnCheckpoint = false;
        }
    }

    protected override List<MultiplayerRankingData> CalculateEndScores()
    {
        List<MultiplayerRankingData> scoreData = new List<MultiplayerRankingData>();

        for (int i = 0; i < PlayerData.PlayerCount; i++)
        {

            // ScoreToCombine scales the count by 1000, e.g. 4 checkpoints contribute 4000.
            scoreData.Add(new MultiplayerRankingData
            {
                RankHeader = rankHeader,
                PlayerHeader = playerHeader,
                ScoreHeader = scoreHeader,

                Player = i,
                DisplayScoreString = collectedCheckpoints[i].ToString(),
                SortOnScore = collectedCheckpoints[i],
                ScoreToCombine = collectedCheckpoints[i] * 1000
            });
        }
        // Comparing i2 with i1 sorts in descending order, so the player with the most collections
        // comes first.
        scoreData.Sort((i1, i2) => i2.SortOnScore.CompareTo(i1.SortOnScore));

        return scoreData;
    }

    public override string GetPlayerScore(int playerID)
    {
        return string.Format("{0}/{1}", collectedCheckpoints[playerID], targetCheckpoints);
    }

    public override string GetPlayerScoreChange(int playerID, out bool scoreChanged)
    {
        // Two hits since the last read give "+2" with scoreChanged true; the entry is then zeroed,
        // so the next call returns "0" with false.
        var change = collectedCheckpointsChange[playerID];
        scoreChanged = change != 0;
        collectedCheckpointsChange[playerID] = 0;
        return string.Format("{0}{1}", change > 0 ? "+" : string.Empty, change);
    }

    private void SpawnCheckpoint()
    {
        // Later calls reuse the existing instance, so only one checkpoint is ever created here.
        if (checkpoint == null)
        {
            checkpoint = Instantiate(checkpointPrefab);
            // Hands OnPlayerHitCheckpoint to the checkpoint as its callback.
            checkpoint.Setup(OnPlayerHitCheckpoint);
        }
    }

    private void OnPlayerHitCheckpoint(int playerIndex)
    {
        // The total and the pending HUD delta rise together.
        collectedCheckpoints[playerIndex]++;
        collectedCheckpointsChange[playerIndex]++;

        Singleton<Audio>.Instance.PlayFMOD("World/CheckpointReached");
        Singleton<ArenaEffectsManager>.Instance.ColorController.ChangeToRandomColorGroup();

        // Reaching the target ends the game without scheduling another move.
        if (collectedCheckpoints[playerIndex] >= targetCheckpoints)
        {
            FinishGame();
        }
        else
        {
            spawnCheckpoint = true;
        }
    }

    private void RemoveCheckpoint()
    {
        if (checkpoint != null)
        {
            Destroy(checkpoint.gameObject);
        }
    }

    private void ResetCollectedCheckpoints()
    {
        collectedCheckpoints = new int[carManager.ActiveCarCount];
        collectedCheckpointsChange = new int[carManager.ActiveCarCount];
    }

    private Vector3 GetFreeSpawnPosition()
    {
        // Starts from a random candidate; with an empty spawnPositions, Range(0, 0) returns 0 and
        // the indexing throws.
        int index = UnityEngine.Random.Range(0, spawnPositions.Count);
        Vector3 spawnPosition = spawnPositions[index];

        bool checkingLayout = true;
        int layoutCheckCount = 0;
        float maxSearchDistance = 100.0f;
        float minSpawnDistance = 100.0f;

        // A candidate is accepted when no collider on vehicleMask lies within 100 units and it is
        // more than 100 units from the checkpoint. After ten rejections, the last redrawn
        // candidate is returned without being checked.
        while (checkingLayout && layoutCheckCount < 10)
        {
            if (!Physics.CheckSphere(spawnPosition, maxSearchDistance, vehicleMask) &&
                Vector3.Distance(spawnPosition, checkpoint.transform.position) > minSpawnDistance)
            {
                checkingLayout = false;
            }
            else
            {
                layoutCheckCount++;
                index = UnityEngine.Random.Range(0, spawnPositions.Count);
                spawnPosition = spawnPositions[index];
            }
        }

        return spawnPosition;
    }

    private void GenerateSpawnPositions()
    {
        // Needs a scene object carrying groundTag with a BoxCollider.
        GameObject groundTrigger = GameObject.FindGameObjectWithTag(groundTag);
        BoxCollider col = groundTrigger.GetComponent<BoxCollider>();

        float boundsOffset = 20.0f;
        // The corners are the box inset by 20 in x and z; e.g. center.x 0 and extents.x 200 give x
        // from 180 down to -180.
        Vector3 boundsOrigin = col.bounds.center + new Vector3(col.bounds.extents.x - boundsOffset, 0, col.bounds.extents.z - boundsOffset);
        Vector3 boundsEnd = col.bounds.center - new Vector3(col.bounds.extents.x - boundsOffset, 0, col.bounds.extents.z - boundsOffset);

        spawnPositions = new List<Vector3>();
        for (int x = 0; x < gridSize; x++)
        {
            for (int z = 0; z < gridSize; z++)
            {
                // x / gridSize runs from 0 to 29/30, so the grid stops one step short of
                // boundsEnd: in the example above, x runs from 180 in steps of 12 to -168. Rays
                // start at height 250 and reach 300 down.
                Vector3 position = new Vector3(Mathf.Lerp(boundsOrigin.x, boundsEnd.x, (float)x / gridSize), 250, Mathf.Lerp(boundsOrigin.z, boundsEnd.z, (float)z / gridSize));

                RaycastHit hit;
                Ray ray = new Ray(position, -Vector3.up);
                Debug.DrawRay(ray.origin, ray.direction * 300, Color.magenta, 1);
                // QueryTriggerInteraction.Collide lets trigger colliders on groundMask be hit,
                // which the BlockSpawnpoint check below depends on.
                if (Physics.Raycast(ray, out hit, 300, groundMask, QueryTriggerInteraction.Collide))
                {
                    // A hit on an object tagged BlockSpawnpoint drops that grid cell.
                    if (hit.collider.CompareTag("BlockSpawnpoint"))
                    {
                        continue;
                    }

                    float distance = 3f;
                    if (OnFlatSurface(hit.point, distance))
                    {
                        // Adds a random offset; x and z come from two separate insideUnitCircle
                        // samples, so each stays within ±3 units.
                        spawnPositions.Add(hit.point + new Vector3(UnityEngine.Random.insideUnitCircle.x * distance, 0, UnityEngine.Random.insideUnitCircle.y * distance));
                        Debug.DrawRay(spawnPositions[spawnPositions.Count - 1], Vector3.up, Color.green, 10);
                    }
                }
            }
        }
    }

    private bool OnFlatSurface(Vector3 point, float distance)
    {
        int rayMax = 4;
        // 360 / 4 is integer division giving 90, so probes sit at 0, 90, 180 and 270 degrees
        // around the point.
        float angle = 360 / rayMax;
        int flatCount = 0;

        for (int i = 0; i < rayMax; i++)
        {
            Vector3 newPoint = point + new Vector3(Mathf.Sin(i * angle * Mathf.Deg2Rad), 0, Mathf.Cos(i * angle * Mathf.Deg2Rad)) * distance;

            // Each probe casts 10 units down from 1 unit above; it counts as flat when it lands
            // within 1 unit of the centre's height.
            Ray ray = new Ray(newPoint + Vector3.up, Vector3.down);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 10, groundMask))
            {
                if (Mathf.Abs(hit.point.y - point.y) < 1)
                {
                    flatCount++;
                }
            }

            // flatCount can only equal rayMax on the last pass with all four probes flat; any miss
            // leads to false.
            if (flatCount == rayMax)
            {
                return true;
            }
        }

        return false;
    }
}
