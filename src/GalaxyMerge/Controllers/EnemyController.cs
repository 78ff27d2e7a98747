/*
 * Keeps track of the enemies on screen. It takes them from a pool, gives each a start position,
 * hp, a downward velocity and a skin for the current stage, and removes them when they die. Every
 * spawn or kill reassigns all active enemies to slots from a pattern chosen by how many are
 * active. FixedUpdate drives each active enemy's Process, and the raycast and radius queries
 * search physics hits and the active list. The stage is loaded from saved wave data in Prepare,
 * and NextStage advances it, wraps it and saves it, and it picks which visual pattern skins come
 * from.
 */
using System.Collections.Generic;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Configs;
using GalaxyMerge.Profile;
using static GalaxyMerge.Profile.WaveData;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GalaxyMerge.Controllers
{
    public class EnemyController : BehaviourController<EnemyBehaviour, EnemyConfig, EnemyController>
    {
        public Effect GoldEarnEffect;
        public Material EnemyDamageMat;

        /// <summary>
        /// The list order sets each enemy's slot index, and its count sets the draw order passed to
        /// SetOrder. SpawnEnemy adds to it, and OnKillEnemy and Prepare remove from it.
        /// </summary>
        private readonly List<EnemyBehaviour> _activeEnemies = new List<EnemyBehaviour>(25);
        private readonly List<EnemyBehaviour> _enemyBuffer = new List<EnemyBehaviour>(32);

        /// <summary>
        /// Shared by every raycast call. RaycastNonAlloc drops any hits beyond its 32 entries.
        /// </summary>
        private readonly RaycastHit2D[] _raycastBuffer = new RaycastHit2D[32];

        [SerializeField]
        private EnemySlotPattern[] _slotPatterns;

        public List<EnemyBehaviour> ActiveEnemies => _activeEnemies;

        /// <summary>
        /// Index into EnemyVisualPatterns, kept below the pattern count by the wrap in NextStage.
        /// </summary>
        private int currentStage;

        public event System.Action<EnemyBehaviour> OnEnemyKilled;
        public event System.Action<EnemyBehaviour> OnEnemySpawned;

        public override void Prepare()
        {
            base.Prepare();

            // Every leftover enemy goes back to the pool before the list is cleared, so none from
            // an earlier run stays live.
            foreach (var enemy in _activeEnemies)
            {
                enemy.ReturnToPool();
            }
            _activeEnemies.Clear();
            
            Debug.Log("PREPARE");
            currentStage = ProfileNode<WaveDataContainer, Profile.WaveData>.Data.CurrentStage;
        }

        public override List<EnemyConfig> GetConfigs()
        {
            return EnemyConfigManager.Instance.Items;
        }

        public void NextStage()
        {
            currentStage++;
            // Wraps around. With 3 visual patterns, stage 2 moves to 3 and resets to 0.
            if (currentStage >= SingletonBehaviour<EnemyVisualController>.Instance.EnemyVisualPatterns.Count)
            {
                currentStage = 0;
            }
            Debug.Log(currentStage);
            // Saved so that the next Prepare resumes at this stage.
            ProfileNode<WaveDataContainer, Profile.WaveData>.Data.CurrentStage = currentStage;
            ProfileNode<WaveDataContainer, Profile.WaveData>.Save();
        }
        
        public void SpawnEnemy(EnemySpawn spawn)
        {
            var enemy = PickFromPool(EnemyConfigManager.Instance.GetById(spawn.Id));
            enemy.IsMoving = true;
            // Boss waves enter from below at y = -12. Other waves enter at y = 12 with an integer
            // x from -10 to 9, since the int overload of Random.Range excludes its maximum.
            if (SingletonBehaviour<WaveController>.Instance.CurrentWave != null &&
                SingletonBehaviour<WaveController>.Instance.CurrentWave.IsBoss)
            {
                enemy.CachedTransform.position = new Vector3(0f, -12, 0f);
            }
            else
            {
                enemy.CachedTransform.position = new Vector3(Random.Range(-10, 10), 12f, 0f);
            }
            enemy.Hp = spawn.Hp;
            // The enemy starts at full health.
            enemy.CurrentHp = enemy.Hp;
            
            enemy.Body.velocity = Vector2.down * 20f;
            
            _activeEnemies.Add(enemy);

            // The enemy is added before slots are assigned so it gets a slot too. With 3 active
            // enemies, it then gets order 4.
            AssignEnemySlots();
            enemy.SetOrder(_activeEnemies.Count + 1);
            string skinId;
            // Any id other than boss, big or medium uses the Small skin.
            switch (spawn.Id)
            {
                case "boss":
                    skinId = SingletonBehaviour<EnemyVisualController>.Instance.EnemyVisualPatterns[currentStage].Boss;
                    break;
                case "big":
                    skinId = SingletonBehaviour<EnemyVisualController>.Instance.EnemyVisualPatterns[currentStage].Big;
                    break;
                case "medium":
                    skinId = SingletonBehaviour<EnemyVisualController>.Instance.EnemyVisualPatterns[currentStage].Medium;
                    break;
                default:
                    skinId = SingletonBehaviour<EnemyVisualController>.Instance.EnemyVisualPatterns[currentStage].Small;
                    break;
            }
            enemy.VisualBehaviour =
                SingletonBehaviour<EnemyVisualController>.Instance.PickSkin(skinId);
            Debug.Log("picked skinId: " + skinId);
            // The skin is parented to the enemy at zero offset and unit scale, so it follows the
            // enemy's movement.
            enemy.VisualBehaviour.transform.SetParent(enemy.transform);
            enemy.VisualBehaviour.transform.localPosition = Vector3.zero;
            enemy.VisualBehaviour.transform.localScale = Vector3.one;
            
            OnEnemySpawned?.Invoke(enemy);
        }

        public EnemyBehaviour RaycastClosestEnemy(Vector2 origin, Vector2 dir, out RaycastHit2D hit)
        {
            var minDistance = float.MaxValue;
            // Looks up to 50 units along dir, filtered by the layer mask given.
            var count = Physics2D.RaycastNonAlloc(origin, dir, _raycastBuffer, 50f, 256);

            EnemyBehaviour result = null;
            // With no hits, result stays null, so callers must check it before using hit.
            hit = _raycastBuffer[0];
            for (var i = 0; i < count; i++)
            {
                var raycastHit2D = _raycastBuffer[i];
                // Keeps only a strictly nearer hit, so on equal distances the earlier buffer entry
                // wins.
                if (minDistance <= raycastHit2D.distance) continue;

                minDistance = raycastHit2D.distance;
                hit = raycastHit2D;
                result = raycastHit2D.collider.GetComponentInParent<EnemyBehaviour>();
            }

            return result;
        }

        public List<EnemyBehaviour> GetEnemiesInRadius(Vector3 startPos, float radius)
        {
            var enemies = new List<EnemyBehaviour>();
            foreach (var enemy in _activeEnemies)
            {
                // Enemies that are still appearing are left out. Each call returns a new list.
                if (!enemy.IsAppearing && Vector3.Distance(startPos, enemy.Body.position) <= radius)
                {
                    enemies.Add(enemy);
                }
            }


            return enemies;
        }

        public void AssignEnemySlots()
        {
            if (_activeEnemies.Count == 0) return;

            var patternIndex = _activeEnemies.Count - 1;
            // Only logs the error. Execution goes on with the last pattern, as below.
            if (patternIndex >= _slotPatterns.Length)
            {
                Debug.LogError("Too much enemies! Not enough patterns");
            }

            // The slot pattern is chosen by how many enemies are active, so three enemies use
            // _slotPatterns[2] and fill its slots 0 to 2. Pattern i must hold at least i + 1
            // slots; past the last pattern, its slots are shared in turn.
            var slotPattern = _slotPatterns[System.Math.Min(patternIndex, _slotPatterns.Length - 1)];

            for (var i = 0; i < _activeEnemies.Count; i++)
            {
                var enemy = _activeEnemies[i];
                enemy.Slot = slotPattern.Slots[i % slotPattern.Slots.Length];
                // Links the slot back to its enemy. OnKillEnemy clears this link on death.
                enemy.Slot.Enemy = enemy;
            }
        }

        public void OnKillEnemy(EnemyBehaviour enemyBehaviour)
        {
            // The slot link is cleared both ways before removal. The reassignment below then
            // closes the gap for the enemies that remain.
            enemyBehaviour.Slot.Enemy = null;
            enemyBehaviour.Slot = null;
            _activeEnemies.Remove(enemyBehaviour);
            // Handlers run after removal, so they see the shortened list, and before the visual is
            // reset.
            OnEnemyKilled?.Invoke(enemyBehaviour);
            enemyBehaviour.VisualBehaviour.Reset();
            AssignEnemySlots();
        }

        private void FixedUpdate()
        {
            // Each active enemy's Process runs once per physics step.
            foreach (var enemy in _activeEnemies)
            {
                enemy.Process();
            }
        }
    }
}
