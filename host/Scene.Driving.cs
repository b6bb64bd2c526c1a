using UnityEngine;
using static Host.SceneTools;

namespace Host
{
    public static partial class Scene
    {
        // The rail lies on the line a car takes after half a second of full left steer one second
        // into a run, behind a kicker that lifts it onto the rail.
        static partial void BuildDriving(Transform root, Transform canvas)
        {
            Transform arena = root.Find("Arena");
            Quaternion heading = Quaternion.Euler(0f, 286.5f, 0f);
            Vector3 kicker = new Vector3(-20.2f, 0.3f, 27.5f);
            Box("Kicker", arena, kicker, new Vector3(4f, 1f, 6f), "Ground", GroundLayer).transform.rotation = heading * Quaternion.Euler(-15f, 0f, 0f);
            Transform rail = arena.Find("Rail");
            rail.position = new Vector3(kicker.x, 2.8f, kicker.z) + heading * Vector3.forward * 29f;
            rail.rotation = heading;
            rail.localScale = new Vector3(0.6f, 0.4f, 30f);

            Make("LandingPoint", arena.Find("UFOPickupSpawner"));
            // The spawner clones the prefab without activating it, so the template is an active one
            // kept far below the arena.
            Transform ufo = arena.Find("UFOPickup");
            ufo.position = Vector3.down * 1000f;
            ufo.gameObject.SetActive(true);
            ufo.GetComponent<BoxCollider>().size = new Vector3(8f, 6f, 8f);
            ufo.Find("beam").GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));

            // The shake moves its own object about its rest position, so it sits with the camera on a
            // child of the rig that the controller moves.
            Transform rig = root.Find("Systems/CameraPrefab");
            Object.DestroyImmediate(rig.GetComponent<CameraShake>());
            Object.DestroyImmediate(rig.GetComponent<Camera>());
            GameObject view = Make("Camera", rig, typeof(Camera), typeof(CameraShake));
            Set(rig.GetComponent<CameraController>(), "cam", view.GetComponent<Camera>());
            Set(rig.GetComponent<CameraController>(), "cameraShake", view.GetComponent<CameraShake>());
            Set(rig.GetComponentInChildren<Arrow>(true), "myCamera", view.GetComponent<Camera>());

            Rigidbody train = arena.Find("Train").GetComponent<Rigidbody>();
            train.isKinematic = false;
            train.useGravity = false;

            Make("Crowd", arena, typeof(Animator)).tag = "AnimatedSpot";

            UnlockBox crate = arena.Find("UnlockBox").GetComponent<UnlockBox>();
            Set(crate, "explosionForce", 600f);
            Set(crate, "upForce", 5f);
            Set(crate, "vibrationAmount", 0.5f);
        }
    }
}
