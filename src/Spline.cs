using UnityEngine;

namespace PrilaLia
{
    /// <summary>
    ///  A closed path through points given relative to the object
    /// </summary>
    public class Spline : MonoBehaviour
    {
        [SerializeField]
        private Vector3[] m_points;

        /// <summary>
        ///  World point at fraction t of the loop; each leg between points takes an equal share of t,
        ///  and t = 1 is back at the first point
        /// </summary>
        public Vector3 GetPoint(float t)
        {
            float leg = (t % 1f) * m_points.Length;
            int i = (int)leg;
            Vector3 local = Vector3.Lerp(m_points[i], m_points[(i + 1) % m_points.Length], leg - i);
            return transform.position + local;
        }
    }
}
