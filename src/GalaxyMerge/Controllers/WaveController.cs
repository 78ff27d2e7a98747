/*
 * Runs the endless wave loop. Once WaveStartDelay has passed since the last wave ended, DoUpdate
 * calls StartNextWave, which scales the configured health budget by two growth multipliers from
 * WaveData and splits it across a pending spawn list. DoUpdate then releases those spawns one at a
 * time, limited by a spawn delay and an on-screen cap. Kills reported through EnemyController's
 * OnEnemyKilled complete the wave and advance the saved counters, and the wave after the last
 * config ends the stage. The last config is a boss wave with a countdown; if it runs out, the boss
 * flies away and play drops back to the first wave of the stage.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Configs;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using GalaxyMerge.Visuals;
using UnityEngine;

namespace GalaxyMerge.Controllers
{
    public class WaveController : SingletonController<WaveController>, IGlobalControllerListener
    {
        [SerializeField] private float _spawnDelay = 0.5f;
        [HideInInspector] public bool CanSpawnWave = true;

        /// <summary>
        /// Reused list of the enemy configs found for the current wave, cleared each time a wave
        /// starts.
        /// </summary>
        private readonly List<EnemyConfig> _enemyConfigsBuffer = new(25);

        public bool BossIsDead;
        private Wave _currentWave;
        private float _lastSpawnTime;
        /// <summary>
        /// Per-enemy share of the wave health before coefficients; it also sizes the top-up chunks.
        /// </summary>
        private BigInteger _averageHp;
        private float _bossTimer;
        /// <summary>
        /// Boss health last sent to listeners; -1 at wave start forces the first OnBossHPChanged.
        /// </summary>
        private BigInteger _prevBossHp;

        private Pool<EnemySpawn> _enemySpawnPool;

        private float _waveEndTime;

        /// <summary>
        /// Boss timeouts in the current stage. At stage end it picks which multiplier grows, and
        /// then it is reset.
        /// </summary>
        private int _bossFails;

        public Wave CurrentWave => _currentWave;

        /// <summary>
        /// The boss is taken to be the first active enemy.
        /// </summary>
        public bool IsBossAppearing => GetBoss() != null && GetBoss().IsAppearing;
        public event Action<float> OnWaveProgressChanged;

        public event Action<float> OnBossTimerChanged;
        public event Action<float> OnBossHPChanged;

        public event Action<Wave> OnWaveStarted;
        public event Action<Wave> OnWaveCompleted;
        public event Action<Wave> OnWaveFailed;
        public event Action OnCompleteStage;
        public event Action OnBossKilled;
        #region IGlobalControllerListener

        public void SaveProfile()
        {
        }

        public void Init(GlobalController controller)
        {
            _enemySpawnPool = new Pool<EnemySpawn>(() => new EnemySpawn(), 50);
            // Kills are only counted after Init has subscribed here.
            EnemyController.Instance.OnEnemyKilled += OnEnemyKilled;
        }

        public void Prepare()
        {
            // Stamping the current time makes the first wave wait the full WaveStartDelay after
            // Prepare.
            _waveEndTime = Time.time;
        }

        #endregion

        public void StartNextWave()
        {
            BossIsDead = false;
            _prevBossHp = -1;
            _enemySpawnPool.Reset();
            EnemyController.Instance.Prepare();




            // Each factor is a double power truncated to a whole number, e.g. 1.5^2 = 2.25 gives 2
            // and 2^1 gives 2, so mult is 4.
            var normalMultiplier = new BigInteger(Math.Pow(GlobalConfigManager.Main.WaveMultiplier, WaveData.Data.NormalWaveMultiplier));
            var difficultMultiplier = new BigInteger(Math.Pow(GlobalConfigManager.Main.WaveMultiplierX, WaveData.Data.DifficultWaveMultiplier));

            var mult = normalMultiplier * difficultMultiplier;
            Debug.Log(normalMultiplier + "*" + difficultMultiplier + "=" + mult);


            // Factors below 1 truncate to 0, e.g. 0.9^1, so the product is forced up to at least
            // 1.
            if (mult <= 0)
            {
                mult = 1;
            }

          
            var currentConfig = WaveConfigManager.Instance.Items[WaveData.Data.WaveIndex];

            var isBoss = WaveData.Data.WaveIndex ==
                         WaveConfigManager.Instance.Items.Count - 1;

            if (isBoss)
            {
                MusicManager.Instance.OnBossBegin();
            }
            var currentWaveIndex = WaveData.Data.CurrentWave.GetValue();
            var hp = currentConfig.Hp.GetValue() * mult;
            var bossIndex = WaveData.Data.BossIndex.GetValue();
            // The boss countdown starts full for every wave, though DoUpdate only runs it on boss
            // waves.
            _bossTimer = GlobalConfigManager.Main.BossCooldown;
            _currentWave = new Wave(hp, currentConfig.EnemiesAmount, currentConfig.MaxEnemiesOnScreen, currentWaveIndex,
                bossIndex, isBoss);

        
            _enemyConfigsBuffer.Clear();
            foreach (var id in currentConfig.Enemies)
            {
                var config = EnemyConfigManager.Instance.GetById(id);
                // Unknown ids are logged and skipped, so only found configs are drawn from below.
                if (config == null)
                {
                    Debug.LogError("Didn't find enemy config with id: " + id);
                    continue;
                }

                _enemyConfigsBuffer.Add(config);
            }
            
            DebugDamageInfo.Instance.SetFormula(currentConfig.Hp.GetValue().ToPrettyString(),normalMultiplier,difficultMultiplier,_currentWave.Hp.ToPrettyString());

            var remainingHp = _currentWave.Hp;
            
            // Integer division drops the remainder, e.g. 1000 over 3 enemies gives 333 each and
            // leaves 1 for the top-up loop.
            _averageHp = remainingHp / currentConfig.EnemiesAmount;
            // Spawns EnemiesAmount entries of random found enemy ids, each getting the average
            // times its coefficient.
            while (_currentWave.EnemiesToSpawn.Count < currentConfig.EnemiesAmount)
            {
                var config = _enemyConfigsBuffer.Random();
                var spawn = _enemySpawnPool.Pick();
                spawn.Hp = _averageHp.MultiplyByFloat(config.HpCoefficient);
                spawn.Id = config.Id;
                remainingHp -= spawn.Hp;
                _currentWave.EnemiesToSpawn.Add(spawn);
            }

            // Any health left is handed out in chunks of half the average (at least 1) to random
            // enemies, e.g. 250 left with average 100 gives 50, 50, 50, 50, 50. If the first pass
            // overspent, nothing is added.
            while (remainingHp > 0)
            {
                var spawn = _currentWave.EnemiesToSpawn.Random();
                var chunk = BigInteger.Max(_averageHp / 2, BigInteger.One);
                if (chunk > remainingHp)
                    chunk = remainingHp;
                spawn.Hp += chunk;
                remainingHp -= chunk;
            }

            // Recorded from the built list, so kill progress divides by the real spawn count.
            _currentWave.EnemiesAmount = _currentWave.EnemiesToSpawn.Count;
            OnWaveStarted?.Invoke(_currentWave);
        }

        private void OnEnemyKilled(EnemyBehaviour enemyBehaviour)
        {
            // Kills arriving between waves, when no wave is current, are not counted.
            if (_currentWave != null)
            {
                _currentWave.EnemiesKilled++;
                // Progress is kills over spawns, e.g. 3 of 12 reports 0.25.
                OnWaveProgressChanged?.Invoke((float)_currentWave.EnemiesKilled / _currentWave.EnemiesAmount);
                if (_currentWave.EnemiesKilled >= _currentWave.EnemiesAmount)
                {
                    if (_currentWave.IsBoss)
                    {
                        MusicManager.Instance.OnBossEnd();
                    }
                    CompleteWave();
                }
            }
        }

        public void OnBossDeathAnimStarted()
        {
            OnBossKilled?.Invoke();
        }

        private void SpawnNextEnemy()
        {
            if (_currentWave.EnemiesToSpawn.Count == 0) return;
            // Takes from the end of the list so removal does not shift the others.
            var spawn = _currentWave.EnemiesToSpawn[_currentWave.EnemiesToSpawn.Count - 1];
            // Its pool flag is cleared before it is handed to EnemyController.
            spawn.Reset();
            _currentWave.EnemiesToSpawn.RemoveAt(_currentWave.EnemiesToSpawn.Count - 1);
            EnemyController.Instance.SpawnEnemy(spawn);
            _lastSpawnTime = Time.time;
        }

        private void CompleteWave()
        {
            WaveData.Data.CurrentWave.Increment(1);
            WaveData.Data.WaveIndex++;

            // Past the last config the stage is over. The index wraps to 0 and one multiplier
            // grows by one: the normal one if the boss timed out at least once this stage,
            // otherwise the difficult one.
            if (WaveData.Data.WaveIndex >= WaveConfigManager.Instance.Items.Count)
            {
                WaveData.Data.WaveIndex = 0;

                if (_bossFails > 0)
                {
                    WaveData.Data.NormalWaveMultiplier++;
                }
                else
                {
                    WaveData.Data.DifficultWaveMultiplier++;
                }
                WaveData.Data.BossIndex.Increment(1);
                _bossFails = 0;
                // MoveToNextWave runs as the zone-switch callback, so the wave stays current and
                // no new wave starts until the switch finishes.
                Parallax.Instance.SwitchZone(MoveToNextWave);
                OnCompleteStage?.Invoke();
                EnemyController.Instance.NextStage();
                return;
            }

            MoveToNextWave();
        }

        private void MoveToNextWave()
        {

            // Saves wave data and notifies listeners, then clears the wave so DoUpdate waits
            // WaveStartDelay before starting the next.
            WaveData.Save();
            OnWaveCompleted?.Invoke(_currentWave);
            _waveEndTime = Time.time;
            _currentWave = null;
            GlobalController.Instance.SaveProfile();
        }

        private void FailBoss()
        {
            var currentBoss = GetBoss();
            if (currentBoss)
            {
                currentBoss.IsMoving = false;
                // The fallback runs only when the fly-away finishes; with no active enemy it runs
                // at once.
                currentBoss.PlayFlyingAwayAnim(2, FallbackToFirstWave);
            }
            else
            {
                FallbackToFirstWave();
            }
        }

        private void FallbackToFirstWave()
        {
            _bossFails++;
            // Winds the wave counter back by the waves advanced in this stage. E.g. with 5
            // configs, a boss at 14 drops to 10, the stage's first wave.
            WaveData.Data.CurrentWave.Increment(-(WaveConfigManager.Instance.Items.Count - 1));
            WaveData.Data.WaveIndex = 0;
            WaveData.Save();
            OnWaveFailed?.Invoke(_currentWave);
            _waveEndTime = Time.time;
            _currentWave = null;
            GlobalController.Instance.SaveProfile();
            MusicManager.Instance.OnBossEnd();
        }

        private EnemyBehaviour GetBoss()
        {
            if (EnemyController.Instance.ActiveEnemies.Count > 0) return EnemyController.Instance.ActiveEnemies[0];

            return null;
        }

        public void DoUpdate()
        {
            if (!CanSpawnWave) return;
            if (_currentWave == null)
            {
                if (Time.time - _waveEndTime >= GlobalConfigManager.Main.WaveStartDelay)
                {
                    StartNextWave();
                }
                return;
            }

            if (_currentWave.IsBoss)
            {
                var boss = GetBoss();

                if (boss)
                {
                    // While the boss appears, only health changes are reported; the timer is
                    // paused and nothing spawns.
                    if (boss.IsAppearing)
                    {
                        if (_prevBossHp != boss.CurrentHp)
                        {
                            OnBossHPChanged?.Invoke(boss.CurrentHp.DivideFloat(boss.Hp));
                            _prevBossHp = boss.CurrentHp;
                        }
                       

                        return;
                    }

                    if (_prevBossHp != boss.CurrentHp)
                    {
                        OnBossHPChanged?.Invoke(
                            boss.CurrentHp.DivideFloat(boss.Hp));
                        _prevBossHp = boss.CurrentHp;
                    }
                }
                // Fraction of the timer left, e.g. 15 of a 30-second cooldown reports 0.5; it
                // fires every update of a boss wave.
                OnBossTimerChanged?.Invoke(_bossTimer / GlobalConfigManager.Main.BossCooldown);
                _bossTimer -= Time.deltaTime;
                // Timing out fails the boss only while BossIsDead is unset.
                if (_bossTimer <= 0 && !BossIsDead)
                {
                    FailBoss();
                    return;
                }
            }

            // A spawn needs the delay to have passed since the last spawn, room under
            // MaxEnemiesOnScreen and pending spawns left.
            if (Time.time - _lastSpawnTime >= _spawnDelay &&
                EnemyController.Instance.ActiveEnemies.Count < _currentWave.MaxEnemiesOnScreen &&
                _currentWave.EnemiesToSpawn.Count > 0)
            {
                SpawnNextEnemy();
            }


        }
    }

    /// <summary>
    /// Pooled record of one pending enemy: its health share and config id. IsUsed is the pool's
    /// in-use flag.
    /// </summary>
    public class EnemySpawn : IPoolable
    {
        public BigInteger Hp;
        public string Id;
        public bool IsUsed;

        #region Poolable

        public bool IsBeingUsed()
        {
            return IsUsed;
        }

        public void PickFromPool()
        {
            IsUsed = true;
        }

        public void Init()
        {
        }

        public void Reset()
        {
            IsUsed = false;
        }

        #endregion
    }

    /// <summary>
    /// Runtime state of one wave: pending spawns, kill count and health totals. CurrentHp starts
    /// equal to Hp and is not changed here.
    /// </summary>
    public class Wave
    {
        public int EnemiesAmount;
        public int EnemiesKilled;

        public bool IsBoss;
        public BigInteger Index;
        public BigInteger BossIndex;
        public List<EnemySpawn> EnemiesToSpawn;
        public BigInteger Hp;
        public BigInteger CurrentHp;
        public int MaxEnemiesOnScreen;

        public Wave(BigInteger hp, int size, int maxEnemiesOnScreen, BigInteger index, BigInteger bossIndex, bool isBoss)
        {
            BossIndex = bossIndex;
            IsBoss = isBoss;
            Index = index;
            MaxEnemiesOnScreen = maxEnemiesOnScreen;
            Hp = hp;
            CurrentHp = hp;
            EnemiesToSpawn = new List<EnemySpawn>(size);
        }
    }
}
