/*
 * Turns the terrain's painted trees into scene objects at Start. Each tree instance is spawned
 * from one of three prefabs in turn. The terrain's tree list is then emptied, so only the spawned
 * copies remain.
 */
using UnityEngine;

public class TerrainSave : MonoBehaviour
{
    public GameObject TerrainObject;

    public GameObject tree1Prefab;
    public GameObject tree2Prefab;
    public GameObject tree3Prefab;

    public GameObject ParentObject;

    int count;

    void Start()
    {
        count = 0;

        TerrainData baseTerrainData = TerrainObject.GetComponent<Terrain>().terrainData;

        foreach (TreeInstance instanceData in baseTerrainData.treeInstances)
        {
            // Tree positions are stored as 0–1 fractions of the terrain, so this gives world
            // space; e.g. 0.5 on a 1000-unit-wide terrain at x=0 yields x=500.
            Vector3 instancePosition = Vector3.Scale(instanceData.position, baseTerrainData.size) + Terrain.activeTerrain.transform.position;

            if (count == 0)
            {
                Instantiate(tree1Prefab, instancePosition, Quaternion.identity);

            }
            else if (count == 1)
            {
                Instantiate(tree2Prefab, instancePosition, Quaternion.identity);

            }
            else
            {
                Instantiate(tree3Prefab, instancePosition, Quaternion.identity);
            }

            // count cycles 0, 1, 2, 0, so the prefabs repeat tree1, tree2, tree3, tree1.
            if (count < 2)
            {
                count++;
            }
            else
            {
                count = 0;
            }

        }

        baseTerrainData.treeInstances = new TreeInstance[0];

    }

}
