// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D.ProCamera2D, the 2D camera
// controller on the main camera): keeps the list of camera targets and moves the camera when asked.
// It does not follow the targets (nothing is drawn). The namespace's enums and interfaces live in
// src/Com/LuisPedroFonseca/ProCamera2D/.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        private static ProCamera2D instance;

        public static ProCamera2D Instance
        {
            get { return instance; }
        }

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        private void Awake()
        {
            instance = this;
        }

        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1, float targetInfluenceV = 1, float duration = 0, Vector2 targetOffset = default(Vector2))
        {
            var target = new CameraTarget { TargetTransform = targetTransform };
            CameraTargets.Add(target);
            return target;
        }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0)
        {
            CameraTargets.RemoveAll(t => t.TargetTransform == targetTransform);
        }

        /// <summary>Sets the camera's x and y; z is kept.</summary>
        public void MoveCameraInstantlyToPosition(Vector2 cameraPos)
        {
            transform.position = new Vector3(cameraPos.x, cameraPos.y, transform.position.z);
        }
    }

    /// <summary>One target the camera follows.</summary>
    public class CameraTarget
    {
        public Transform TargetTransform;
    }
}
