using UnityEngine;

public class RiverFlow : MonoBehaviour
{
    public enum FlowDirection { Forward, Backward, Left, Right }

    public GameObject splashVFX;

    [Tooltip("The direction of the river flow.")]
    public FlowDirection flowDirection;

    private void OnCollisionEnter(Collision collision)
    {
        // Iterasi melalui semua kontak
        foreach (var contact in collision.contacts)
        {
            Vector3 contactPoint = contact.point;

            // Replace objek VFX di titik kontak
            splashVFX.transform.position = contactPoint;

            // Play sistem partikel
            splashVFX.GetComponent<ParticleSystem>().Play();

            // Mainkan suara riak air di titik kontak
            int[] soundIndexWater = {16, 17, 18, 19};
            SoundManager.instance.Play(soundIndexWater, contactPoint);
        }
    }
}
