// Stand-in for Cinemachine, not the package: the virtual camera moves the main camera's x and y
// onto what it follows after each frame's updates.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;

        private void LateUpdate()
        {
            if (Follow == null) return;
            Transform cam = Camera.main.transform;
            cam.position = new Vector3(Follow.position.x, Follow.position.y, cam.position.z);
        }
    }
}
