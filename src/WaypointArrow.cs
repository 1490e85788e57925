/*
 * Keeps on-screen marker images pointing at the target or targets of the objective manager's
 * current objective. Each frame the behaviour compares the manager's current objective with the
 * one it cached. When it changes, every marker is destroyed and new ones are built: one per
 * position for a multi-position objective, otherwise one at the objective's transform. For
 * multi-position objectives, positions are also copied into the markers by index every frame. Each
 * marker then places its image in screen space; when the target is off screen, the image is
 * clamped inside a 64-pixel border and shown as an arrow rotated toward the target.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WaypointArrow: MonoBehaviour
{
    private List<Waypoint> waypointList;
    [SerializeField] private GameObject waypointGameObject;
    [SerializeField] private Sprite onscreenSprite;
    [SerializeField] private Sprite offscreenSprite;
    [Space(5)]
    [SerializeField] private ObjectiveManager objectiveManager;

    private Objective objective;
    /// <summary>
    /// Number of positions the copy loop walks; it is set when markers are built and zeroed when
    /// all are destroyed, so the loop only indexes markers made for those positions.
    /// </summary>
    private int multiObjectiveCount;

    private void Awake()
    {
        waypointList = new List<Waypoint>();
    }
   
    private void Start ()
    {
        // Disabling the object stops Update, so the manager is never asked for a current objective
        // when it has none.
        if (objectiveManager.objectives.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        objective = objectiveManager.GetCurrentObjective();

        // The objective is cached even without a waypoint, so Update sees no change next frame and
        // does not rebuild.
        if (!objective.hasWaypoint) { return; }
        CreateObjectiveWaypoints();
    }

    void Update()
    {
        // The change is detected by comparing the current objective with the cached one, so
        // switching to any different objective triggers a full rebuild.
        if (objectiveManager.GetCurrentObjective() != objective)
        {
            DestroyAllWaypoints();

            objective = objectiveManager.GetCurrentObjective();

            if (!objective.hasWaypoint) { return; }
            CreateObjectiveWaypoints();
        }

        if (objective.multipleObjectives)
        {
            // A shrink forces a rebuild: with 3 markers and 2 positions, all three are destroyed
            // and two are made.
            if(waypointList.Count > objective.multiObjectivePositions.Count)
            {
                DestroyAllWaypoints();
                CreateObjectiveWaypoints();
            }
            // This runs every frame, so markers follow positions that move while the objective
            // stays the same.
            UpdateAllWaypointPositions();
        }

        foreach (Waypoint waypoint in waypointList)
        {
            waypoint.Update();
        }
    }

    public void CreateObjectiveWaypoints()
    {
        if (!objective.multipleObjectives)
        {
            CreateWaypoint(objective.transform.position);
            return;
        }

        multiObjectiveCount = objective.multiObjectivePositions.Count;
        for (int j = 0; j < multiObjectiveCount; j++)
        {
            CreateWaypoint(objective.multiObjectivePositions[j]);
        }
    }
    /// <summary>
    /// Creates a single waypoint towards a target position
    /// </summary>
    /// <param name="targetPosition">Target position to create the waypoint towards</param>
    /// <returns>Newly created Waypoint</returns>
    public Waypoint CreateWaypoint(Vector3 targetPosition)
    {
        GameObject waypoint = Instantiate(waypointGameObject);
        waypoint.SetActive(true);
        // Passing false keeps the prefab's local position, rotation and scale relative to this
        // object instead of its world placement.
        waypoint.transform.SetParent(this.transform, false);
        Waypoint newWaypoint = new Waypoint(targetPosition, waypoint, onscreenSprite, offscreenSprite, objectiveManager);
        waypointList.Add(newWaypoint);

        return newWaypoint;
    }

    public void UpdateAllWaypointPositions()
    {
        for (int j = 0; j < multiObjectiveCount; j++)
        {
            // Index j lines up because markers were created in the same order as the positions.
            waypointList[j].targetPosition = objective.multiObjectivePositions[j];
        }
    }
    /// <summary>
    /// Deletes all waypoints currently created with this monobehaviour
    /// </summary>
    public void DestroyAllWaypoints()
    {
        for(int i = 0; i < waypointList.Count; i++)
        {
            waypointList[i].DestroySelf();
        }
        // Cleared after destroying so no entry still points at a destroyed object, and the count
        // with it, so no positions are copied until markers are created again.
        waypointList.Clear();
        multiObjectiveCount = 0;
    }
    /// <summary>
    /// deletes a single specified waypoint
    /// </summary>
    /// <param name="waypoint">waypoint to be deleted</param>
    public void DestroyWaypoint(Waypoint waypoint)
    {
        // Removing the marker from the list first means later Update loops no longer touch it.
        waypointList.Remove(waypoint);
        waypoint.DestroySelf();
    }

    public class Waypoint
    {
        public Vector3 targetPosition;

        private GameObject waypointObject;

        private Sprite onscreenSprite;
        private Sprite offscreenSprite;

        private ObjectiveManager objectiveManager;

        private Objective objective;

        [SerializeField] private RectTransform waypointRectTransform;
        [SerializeField] private Image waypointImage;

        private Vector3 toPos;
        private Vector3 fromPos;
        public Waypoint(Vector3 targetPosition, GameObject waypointObject, Sprite onscreenSprite, Sprite offscreenSprite, ObjectiveManager objectiveManager)
        {
            this.targetPosition = targetPosition;

            this.waypointObject = waypointObject;
            this.onscreenSprite = onscreenSprite;
            this.offscreenSprite = offscreenSprite;

            waypointRectTransform = waypointObject.GetComponent<RectTransform>();
            waypointImage = waypointObject.GetComponent<Image>();

            this.objectiveManager = objectiveManager;

            // Waypoint is a plain class that Unity does not drive, so the constructor calls Start
            // itself.
            Start();
        }

        public void Start()
        {
            OnNewTarget();
        }

        public void Update()
        {
            // Distance in pixels from each screen edge; a target inside this margin counts as off
            // screen.
            float borderSize = 64f;
            Vector3 targetPositionScreenPoint = Camera.main.WorldToScreenPoint(targetPosition);
            
            // On a 1920-pixel-wide screen, a point at x=1900 lies past 1856, so the arrow is used
            // and clamped to x=1856.
            if (targetPositionScreenPoint.x <= borderSize || targetPositionScreenPoint.x >= Screen.width - borderSize || targetPositionScreenPoint.y <= borderSize || targetPositionScreenPoint.y >= Screen.height - borderSize)
            {
                waypointImage.sprite = offscreenSprite;
                
                Vector3 clampedPosition = targetPositionScreenPoint;
                clampedPosition.x = Mathf.Clamp(clampedPosition.x, borderSize, Screen.width - borderSize);
                clampedPosition.y = Mathf.Clamp(clampedPosition.y, borderSize, Screen.height - borderSize);
                RotateTowardsTargetPosition();
                waypointRectTransform.position = clampedPosition;
            }
            else
            {
                waypointImage.sprite = onscreenSprite;
                // Clears any rotation left over from arrow mode.
                waypointRectTransform.localEulerAngles = Vector3.zero;
                waypointRectTransform.position = targetPositionScreenPoint;
            }
        }

        /// <summary>
        /// Reads the current objective and shows the waypoint only if that objective has one
        /// </summary>
        private void OnNewTarget()
        {
            // Reads the manager's objective directly, not the one cached by WaypointArrow.
            objective = objectiveManager.GetCurrentObjective();
            if (!objective.hasWaypoint)
            {
                waypointRectTransform.gameObject.SetActive(false);
                return;
            }
            waypointRectTransform.gameObject.SetActive(true);
        }
        private void RotateTowardsTargetPosition()
        {
            toPos = targetPosition;
            // Both ends are flattened to the same height so the angle depends only on the
            // horizontal offset between the camera's followed target and its target.
            toPos.y = 1f;
            fromPos = Camera.main.gameObject.GetComponent<CameraController>().Target.position;
            fromPos.y = 1f;

            Vector3 dir = (toPos - fromPos).normalized;
            // Atan2(z, x) gives the angle from world +x toward +z, used as the image's Z rotation;
            // for a target straight along +z, dir is (0,0,1) and the angle is 90.
            float angle = Mathf.Atan2(dir.z, dir.x) * Mathf.Rad2Deg;
            if (angle < 0)
            {
                // Maps negative angles into 0 to 360, so -90 becomes 270.
                angle += 360;
            }

            waypointRectTransform.localEulerAngles = new Vector3(0, 0, angle);
        }
        public void DestroySelf()
        {
            // Destroys only the UI object; the list entry is dropped by the caller.
            Destroy(waypointObject);
        }
    }
}
