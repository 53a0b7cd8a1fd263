using UnityEngine;

public class TestSpawn : MonoBehaviour
{
    public DropContainer dropContainer;
    public InventoryItem itemPrefab;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        // Pressing J spawns a drop container holding one copy of the prefab.
        if(Input.GetKeyDown(KeyCode.J))
        {
            var drop = Instantiate(dropContainer);
            drop.SpawnItem(itemPrefab);
        }
    }
}
