using UnityEngine;

public class Bullet : MonoBehaviour
{
    private GameObject player;
    private Vector3 dir;
    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<FPSPlayerController>().gameObject;
        // The direction is fixed at spawn and not normalized, so speed follows the starting
        // distance: a player 10 units away gives 10 units per second.
        dir = player.transform.position - transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        
        transform.position += dir * Time.deltaTime;
    }
}
