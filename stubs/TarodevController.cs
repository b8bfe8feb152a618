// Stand-in for the Tarodev 2D controller: the players' stats, particles, input and movement. It is
// compiled with the game because its input hands skills to the game's PlayerDisplay.
using UnityEngine;

namespace TarodevController
{
    public class PlayerStats : ScriptableObject
    {
        public float BaseSpeed;
    }

    public class PlayerAnimator : MonoBehaviour
    {
        public ParticleSystem _skillParticles;
    }

    public class PlayerInput : MonoBehaviour
    {
        /// <summary>
        /// The stick, set by the device.
        /// </summary>
        public Vector2 Move;
        private PlayerDisplay player;

        public void InputSetup(PlayerDisplay _player)
        {
            player = _player;
        }

        public void OnSkill(int _index)
        {
            SkillDisplay.Instance.UseSkill(player.skills[_index].skillType, player.type);
        }
    }

    public class PlayerController : MonoBehaviour
    {
        public PlayerStats Stats;
        public PlayerInput _input;
        private Rigidbody2D rb;
        private bool held;

        public void SetupPlayer()
        {
            rb = GetComponent<Rigidbody2D>();
        }

        /// <summary>
        /// Drives the body while the stick is held and stops it on release; otherwise impulses
        /// carry it.
        /// </summary>
        private void Update()
        {
            bool _pressed = _input.Move.magnitude > 0;
            if (_pressed)
            {
                rb.velocity = _input.Move * Stats.BaseSpeed;
            }
            else if (held)
            {
                rb.velocity = Vector2.zero;
            }
            held = _pressed;
        }
    }
}
