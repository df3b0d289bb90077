/*
 * Draws a world-space marker that shows a card's AI intent: a circle and optional flag over the
 * card, an optional circle and flag over a target point, and arrow legs between the two points.
 * Show is the only entry point. It hides every piece, lifts both points, then switches on the
 * pieces and sprites for the given AiType. The path helpers turn on Path and pass each leg to
 * ShowNodePath, which places and stretches one prebuilt arrow node between two points. Every path
 * uses Node1, two-way and outflank paths also use Node2, and only outflank uses Node3.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleLogic
{
    public class AiIndicator : MonoBehaviour
    {
        /// <summary>
        /// Show calls SetActive on these three and on the three nodes every time it runs, so none
        /// of the six may be left unassigned.
        /// </summary>
        public GameObject Self;
        public GameObject Target;
        public GameObject Path;

        /// <summary>
        /// Each node is one arrow leg. It must contain UISprite children named head, body and tail,
        /// because ShowNodePath finds the parts by those names.
        /// </summary>
        public GameObject Node1;
        public GameObject Node2;
        public GameObject Node3;

        public UISprite SelfCircle;
        public UISprite SelfFlag;
        public UISprite TargetCircle;
        public UISprite TargetFlag;

        /// <summary>
        /// World-unit offsets read by ShowNodePath. _lengthAdjust is subtracted from the leg
        /// distance to get the body length. _headAdjust and _tailAdjust pull the head and tail in
        /// from the end and start. _bodyAdjust moves the body centre toward the end.
        /// </summary>
        public float _lengthAdjust = 15;
        public float _headAdjust = 8;
        public float _tailAdjust = 8;
        public float _bodyAdjust = 5;

        public void Show(Vector3 selfPosition, Vector3 targetPosition, AiType type)
        {
            // Everything is hidden first, so pieces from an earlier call (for example Node2 and
            // Node3 from an outflank path) do not stay visible when the new type uses fewer of
            // them.
            Self.SetActive(false);
            Target.SetActive(false);
            Path.SetActive(false);

            Node1.SetActive(false);
            Node2.SetActive(false);
            Node3.SetActive(false);

            // Both points are raised 3 units on Y before anything is placed, so markers and arrow
            // legs all sit at that height above the given positions.
            selfPosition += new Vector3(0, 3.0f, 0);
            targetPosition += new Vector3(0, 3.0f, 0);
            switch (type)
            {
                // Defend shows only the self circle, with no flag, target or path. Tactful below
                // follows the same pattern with a different circle.
                case AiType.ExAIDefend:

                    Self.SetActive(true);
                    SelfCircle.spriteName = "jn_-jsbc";
                    SelfFlag.gameObject.SetActive(false);
                    Self.transform.position = selfPosition;
                    
                    break;

                case AiType.ExAISearchWeak:

                    Self.SetActive(true);
                    SelfCircle.spriteName = "jn_-target_green";
                    SelfFlag.gameObject.SetActive(true);
                    SelfFlag.spriteName = "jn_icon_02";
                    Self.transform.position = selfPosition;

                    Target.SetActive(true);
                    TargetCircle.spriteName = "jn_-target_red";
                    TargetFlag.gameObject.SetActive(true);
                    TargetFlag.spriteName = "jn_icon_01";
                    Target.transform.position = targetPosition;

                    ShowPath(selfPosition, targetPosition);
                    
                    break;
                case AiType.ExAIRetreat:

                    Self.SetActive(true);
                    SelfCircle.spriteName = "jn_-target_green";
                    SelfFlag.gameObject.SetActive(true);
                    SelfFlag.spriteName = "jn_icon_03";
                    Self.transform.position = selfPosition;

                    Target.SetActive(true);
                    TargetCircle.spriteName = "jn_-target_red";
                    TargetFlag.gameObject.SetActive(false);
                    Target.transform.position = targetPosition;

                    ShowBidirectionPath(selfPosition, targetPosition);
                    
                    break;
                // ProtectWeak gives the target a different circle sprite from the attacking types
                // and draws a one-way arrow to it.
                case AiType.ExAIProtectWeak:

                    Self.SetActive(true);
                    SelfCircle.spriteName = "jn_-target_green";
                    SelfFlag.gameObject.SetActive(true);
                    SelfFlag.spriteName = "date_logo_cb";
                    Self.transform.position = selfPosition;

                    Target.SetActive(true);
                    TargetCircle.spriteName = "jn_-target_blue";
                    TargetFlag.gameObject.SetActive(false);
                    Target.transform.position = targetPosition;

                    ShowPath(selfPosition, targetPosition);
                    
                    break;
                case AiType.ExAIStrike:

                    Self.SetActive(true);
                    SelfCircle.spriteName = "jn_-target_green";
                    SelfFlag.gameObject.SetActive(true);
                    SelfFlag.spriteName = "jn_icon_04";
                    Self.transform.position = selfPosition;

                    Target.SetActive(true);
                    TargetCircle.spriteName = "jn_-target_red";
                    TargetFlag.gameObject.SetActive(false);
                    Target.transform.position = targetPosition;

                    ShowPath(selfPosition, targetPosition);
                    
                    break;
                case AiType.ExAITactful:

                    Self.SetActive(true);
                    SelfCircle.spriteName = "jn_-sjyb";
                    SelfFlag.gameObject.SetActive(false);
                    Self.transform.position = selfPosition;
                    
                    break;
                // Outflank ignores targetPosition. The target marker stays hidden and the route is
                // built from the self point alone.
                case AiType.ExAIOutflank:

                    Self.SetActive(true);
                    SelfCircle.spriteName = "jn_-target_green";
                    SelfFlag.gameObject.SetActive(true);
                    SelfFlag.spriteName = "jn_icon_02";
                    Self.transform.position = selfPosition;

                    Target.SetActive(false);

                    ShowOutflankPath(selfPosition);

                    break;

                case AiType.ExAISearchBacking:

                    Self.SetActive(true);
                    SelfCircle.spriteName = "jn_-target_green";
                    SelfFlag.gameObject.SetActive(true);
                    SelfFlag.spriteName = "jn_icon_02";
                    Self.transform.position = selfPosition;

                    Target.SetActive(true);
                    TargetCircle.spriteName = "jn_-target_red";
                    TargetFlag.gameObject.SetActive(true);
                    TargetFlag.spriteName = "jn_icon_05";
                    Target.transform.position = targetPosition;

                    ShowPath(selfPosition, targetPosition);
                    
                    break;

                case AiType.ExAIFightSeperately:

                    Self.SetActive(true);
                    SelfCircle.spriteName = "jn_-target_green";
                    SelfFlag.gameObject.SetActive(true);
                    SelfFlag.spriteName = "jn_icon_02";
                    Self.transform.position = selfPosition;

                    Target.SetActive(true);
                    TargetCircle.spriteName = "jn_-target_red";
                    TargetFlag.gameObject.SetActive(true);
                    TargetFlag.spriteName = "date_logo_ca";
                    Target.transform.position = targetPosition;

                    ShowPath(selfPosition, targetPosition);
                    
                    break;
                // Any other AiType leaves every piece hidden, since all were switched off above.
                default:
                    break;
            }
        }

        private void ShowNodePath(GameObject node, Vector3 start, Vector3 end)
        {
            node.SetActive(true);

            GameObject Head = null;
            GameObject Body = null;
            GameObject Tail = null;
            // The parts are matched by GameObject name among the node's UISprite descendants. If a
            // name occurs more than once, the last match wins. If a name is absent, that variable
            // stays null.
            UISprite[] sprites = node.GetComponentsInChildren<UISprite>();
            foreach (UISprite sprite in sprites)
            {
                if (sprite.gameObject.name == "head")
                {
                    Head = sprite.gameObject;
                }
                if (sprite.gameObject.name == "body")
                {
                    Body = sprite.gameObject;
                }
                if (sprite.gameObject.name == "tail")
                {
                    Tail = sprite.gameObject;
                }
            }

            // Example with the default adjusts: start (0,3,0) and end (0,3,40) give distance 40,
            // length 40 - 15 = 25 and direction (0,0,1). So the tail sits at z = 8, the head at z
            // = 32 and the body centre at z = 12.5 + 5 = 17.5. Legs shorter than _lengthAdjust
            // give a negative length.
            float length = Vector3.Distance(start, end) - _lengthAdjust;
            Vector3 direction = end - start;
            direction.Normalize();
            node.transform.position = start;
            // LookAt turns the whole node to face along the leg. The parts are then placed by
            // world position, not by local offsets.
            node.transform.LookAt(end);
            Head.transform.position = end - direction * _headAdjust;
            Tail.transform.position = start + direction * _tailAdjust;
            Body.transform.position = start + direction * (length / 2 + _bodyAdjust);
            // Only the body's local Y scale carries the length. X keeps its current value and Z is
            // reset to 1.
            Body.transform.localScale = new Vector3(Body.transform.localScale.x, length, 1.0f);
        }

        private void ShowPath(Vector3 start, Vector3 end)
        {
            Path.SetActive(true);
            ShowNodePath(Node1, start, end);
        }

        /// <summary>
        /// The second leg swaps start and end, so Node2's head sits at the self point and Node1's
        /// head at the target, giving an arrowhead at each end.
        /// </summary>
        private void ShowBidirectionPath(Vector3 start, Vector3 end)
        {
            Path.SetActive(true);
            ShowNodePath(Node1, start, end);
            ShowNodePath(Node2, end, start);
        }

        private void ShowOutflankPath(Vector3 start)
        {
            Path.SetActive(true);
            // The first three waypoints are chained into legs self→p0, p0→p1 and p1→p2, so the
            // returned list must hold at least three points.
            List<Vector3> positions = ExAIOutflank.OutflankPathPackage(start, true);
            ShowNodePath(Node1, start, positions[0]);
            ShowNodePath(Node2, positions[0], positions[1]);
            ShowNodePath(Node3, positions[1], positions[2]);
        }

    }
}
