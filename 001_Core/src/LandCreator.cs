/*
 * Recycles a row of ground pieces under this object around the camera so the ground looks endless.
 * Awake builds the pieces with CreatePrefabs when there are no children, then lists the children
 * in order. Start subscribes to train movement. Each frame Update compares the camera's Z with
 * last frame's and moves at most one piece from one end of the row to the other, while
 * OnTrainMoved shifts every piece by the train's distance.
 */
using System.Collections.Generic;

using UnityEngine;

public class LandCreator : MonoBehaviour
{
    public enum CreationStrategy
    {
        Single,
        Duplicate
    }

    [SerializeField] private GameObject prefab;
    [SerializeField] private int amount = 8;
    [SerializeField] private int length = 200;
    [SerializeField] private Vector3 startingPosition = Vector3.zero;
    /// <summary>
    /// Chooses the seeding strategy used by CreatePrefabs; the default value, 0, is Single.
    /// </summary>
    [SerializeField] private CreationStrategy creationStrategy;

    private List<Transform> lands;
    private float lastPositionZ;
    private ITrainControllerModule trainModule;
    private ICameraModule cameraModule;
    /// <summary>
    /// Index of the rearmost piece; the piece before it, wrapping around, is the frontmost. Pieces
    /// are expected to run in list order along +Z, one length apart, as CreatePrefabs lays them.
    /// </summary>
    private int currentLandIndex;

    private void Awake()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        if (transform.childCount == 0)
        {
            this.CreatePrefabs();
        }

        this.lands = new List<Transform>(transform.childCount);
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.lands.Add(this.transform.GetChild(i));
        }
    }

    private void Start()
    {
        this.cameraModule = GameEngine.Module<ICameraModule>();
        this.trainModule = GameEngine.Module<ITrainControllerModule>();
        this.trainModule.OnTrainMoved += this.OnTrainMoved;
    }

    private void Update()
    {
        // Recycling needs one piece to move and another to attach it to.
        if (this.lands == null || this.lands.Count < 2)
        {
            return;
        }

        float deltaCameraPositiveZ = this.cameraModule.CamerasPositionZ - this.lastPositionZ;

        if (deltaCameraPositiveZ > 0)
        {
            // Example with 8 pieces of length 200 at Z 0 to 1400: when the camera reaches Z 400,
            // piece 0 is 400 behind, moves to 1400 + 200 = 1600, and piece 1 becomes the rearmost.
            if (this.lands[this.currentLandIndex].position.z - this.cameraModule.CamerasPositionZ <= -2 * this.length)
            {
                int lastIndexLand = this.currentLandIndex - 1;
                if (lastIndexLand < 0)
                {
                    lastIndexLand = this.lands.Count - 1;
                }

                Vector3 newPosition = this.lands[lastIndexLand].position;
                newPosition.z = newPosition.z + this.length;
                this.lands[this.currentLandIndex].position = newPosition;

                ++this.currentLandIndex;
                if (this.currentLandIndex >= this.lands.Count)
                {
                    this.currentLandIndex = 0;
                }
            }
        }
        else if (deltaCameraPositiveZ < 0)
        {
            int lastIndexLand = this.currentLandIndex - 1;
            if (lastIndexLand < 0)
            {
                lastIndexLand = this.lands.Count - 1;
            }

            // The reverse move: once the frontmost piece is (count - 1) * length ahead, it goes
            // one length behind the rearmost. Continuing the example, with the camera back at Z
            // 200, piece 0 at 1600 is 1400 ahead and returns to 0.
            if (this.lands[lastIndexLand].position.z - this.cameraModule.CamerasPositionZ >= (this.lands.Count - 1) * this.length)
            {
                Vector3 newPosition = this.lands[this.currentLandIndex].position;
                newPosition.z = newPosition.z - this.length;
                this.lands[lastIndexLand].position = newPosition;

                --this.currentLandIndex;
                if (this.currentLandIndex < 0)
                {
                    this.currentLandIndex = this.lands.Count - 1;
                }
            }
        }

        this.lastPositionZ = cameraModule.CamerasPositionZ;
    }

    private void OnDestroy()
    {
        if (this.trainModule != null)
        {
            this.trainModule.OnTrainMoved -= this.OnTrainMoved;
        }
    }

    /// <summary>
    /// Shifts every piece by the same amount, so spacing and the rearmost index stay valid;
    /// lastPositionZ is left as it is.
    /// </summary>
    private void OnTrainMoved(float distance)
    {
        foreach (Transform p in this.lands)
        {
            Vector3 newPosition = p.position;
            newPosition.z = newPosition.z + distance;
            p.position = newPosition;
        }
    }

    public void CreatePrefabs()
    {
        // Clears existing children first so the list Awake builds holds only the new pieces.
        this.transform.DestroyAllChildrenInHierarchy();

        Vector3 initPosition = new Vector3(this.startingPosition.x, this.startingPosition.y, this.startingPosition.z);

        List<GameObject> prefabs = new List<GameObject>(this.amount);
        for (int i = 0; i < this.amount; i++)
        {
            GameObject go = Instantiate(prefab, this.transform);
            go.name = this.prefab.name + i;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = initPosition;
            // Example: amount 8, length 200 and start Z 0 give local Z 0, 200, and so on up to
            // 1400.
            initPosition.z += length;
            prefabs.Add(go);
        }

        switch (creationStrategy)
        {
            case CreationStrategy.Single:
                {
                    LandCreatorSingleStrategy strategy = new LandCreatorSingleStrategy();
                    strategy.GenerateMap(prefabs);
                }
                break;
            case CreationStrategy.Duplicate:
                {
                    LandCreatorDuplicateStrategy strategy = new LandCreatorDuplicateStrategy();
                    strategy.GenerateMap(prefabs);
                }
                break;
        }
    }
}
