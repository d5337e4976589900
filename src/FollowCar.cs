/*
 * Eases this object toward the x and y of the object tagged car, at a fixed z of -60. The tag
 * lookup is retried each frame until a car exists.
 */
using UnityEngine;

public class FollowCar : MonoBehaviour
{
    private GameObject m_car;
    private Vector3 m_offset;

    // Use this for initialization
    void Start()
    {
        m_car = GameObject.FindWithTag("car");
        if (m_car != null)
        {
            m_offset = transform.position - m_car.transform.position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_car == null)
        {
            m_car = GameObject.FindWithTag("car");
            if (m_car != null)
            {
                m_offset = transform.position - m_car.transform.position;
            }
        }

        if (m_car != null)
        {
            // Each frame closes the fraction Time.deltaTime * 10 of the gap, about 0.17 at 60 fps,
            // so the follow eases in and lags behind fast moves. Lerp clamps that fraction to 1,
            // so below 10 fps the object snaps straight to the car.
            transform.position = Vector3.Lerp(transform.position, new Vector3(m_car.transform.position.x, m_car.transform.position.y, -60) , Time.deltaTime * 10);
        }
    }
}
