using UnityEngine;

public class Reset : MonoBehaviour
{
    // Start is called before the first frame update
    private Vector3 tpPos = new Vector3(-24.053f, 14.377f, -14.722f);
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// Any object tagged Player that touches this collider is moved to the fixed spot in tpPos.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.transform.position = tpPos;
        }
    }
}
