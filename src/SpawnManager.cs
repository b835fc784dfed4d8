/*
 * Paces bug creation into waves and scales difficulty from one level to the next. Update is called
 * repeatedly. Once the wave interval has passed since the previous wave finished, it starts a wave
 * at a random height band, then adds one Flyer per spawn interval to the game's Flyers list until
 * the wave's count runs out. While the game is in the FeatureTeam state, the per-wave count,
 * colour variety, band height and spawn interval switch to larger fixed values. StartNextLevel
 * grows the normal parameters, and StartFeatureTeam loads the feature-team bug count.
 */
using System;
using System.Linq;

namespace RhinoMocks
{
    public class SpawnManager
    {
        private int _currentLevel;
        private int _bugsToSpawn;
        private int _bugsLeftInLevel;
        private int _curBaseSpawnLoc;
        private BBlast _bblast;
        private long _lastWaveTime;
        private long _lastBugSpawnTime;
        private bool _isSpawning;

        private long _waveSpawnInterval = 3000;
        private long _bugSpawnInterval = 100;
        /// <summary>
        /// Per-level growth factors and steps applied by StartNextLevel.
        /// </summary>
        private double _bugsPerLevelMultiplier = 1.09;
        private double _bugsPerWaveMultiplier = 1.08;
        private double _bugColorsPerWaveAdder = 0.2;
        private int _bugYSpreadAdder = 25;
        private int _levelToStartSpawningSheltoon = 1;
        private double _waveSpawnMultiplier = 1.15;

        /// <summary>
        /// Normal-mode values, changed only by StartNextLevel. The doubles keep their fractions
        /// between levels and are truncated where a count is needed.
        /// </summary>
        private double _bugsInThisLevel = 16;
        private double _bugNumberPerWave = 4;
        /// <summary>
        /// Chosen once per SpawnManager, so every level draws its colours starting from the same
        /// colour.
        /// </summary>
        private int _bugColorSeed = BBUtils.RandomInt(0,5);
        private double _bugColorsPerWave = 2;
        private int _bugMinSpeed = 4;
        private int _bugMaxSpeed = 6;
        private int _bugYSpread = 300;
        private int _lowestYSpawnLoc = 400;
        
        /// <summary>
        /// Fixed feature-team values, read through the properties below while the state is
        /// FeatureTeam.
        /// </summary>
        private double _ftBugsInThisLevel = 200;
        private double _ftBugNumberPerWave = 50;
        private double _ftBugColorsPerWave = 5;
        private int _ftBugYSpread = 400;
        private long _ftBugSpawnInterval = 5;

        public SpawnManager(BBlast bblast)
        {
            _bblast = bblast;
            // Level 0 is below _levelToStartSpawningSheltoon, so no Sheltoons appear until
            // StartNextLevel has run once.
            _currentLevel = 0;
            _bugsLeftInLevel = (int)_bugsInThisLevel;
        }

        private double BugNumberPerWave
        {
            get
            {
                if (_bblast.State != BBlastState.FeatureTeam)
                    return _bugNumberPerWave;
                else
                    return _ftBugNumberPerWave;
            }
        }

        private double BugColorsPerWave
        {
            get
            {
                if (_bblast.State != BBlastState.FeatureTeam)
                    return _bugColorsPerWave;
                else
                    return _ftBugColorsPerWave;
            }
        }

        private int BugYSpread
        {
            get
            {
                if (_bblast.State != BBlastState.FeatureTeam)
                    return _bugYSpread;
                else
                    return _ftBugYSpread;
            }

        }

        private long BugSpawnInterval
        {
            get
            {
                if (_bblast.State != BBlastState.FeatureTeam)
                    return _bugSpawnInterval;
                else
                    return _ftBugSpawnInterval;
            }
        }

        public int CurrentLevel
        {
            get
            {
                return _currentLevel;
            }
        }

        /// <summary>
        /// Clamped at 0. Within this class it is only reset, by StartNextLevel and
        /// StartFeatureTeam.
        /// </summary>
        public int BugsLeftInLevel
        {
            get
            {
                return _bugsLeftInLevel;
            }
            set
            {
                _bugsLeftInLevel = Math.Max(0, value);
            }
        }

        public void Update()
        {
            // The wave gap is measured from when the previous wave finished spawning, not from
            // when it started.
            long time_diff = BBUtils.CurTime() - _lastWaveTime;

            if (time_diff > _waveSpawnInterval && !_isSpawning)
            {
                _isSpawning = true;
                _bugsToSpawn = (int)BugNumberPerWave;
                // The band's base is drawn from 0 up to _lowestYSpawnLoc minus the spread, and
                // each bug then adds up to the spread. Bug heights therefore stay around the range
                // 0 to _lowestYSpawnLoc.
                _curBaseSpawnLoc = BBUtils.RandomInt(0, _lowestYSpawnLoc - BugYSpread); 
            }

            // Spawns at most one bug per call, and only once BugSpawnInterval has passed since the
            // last one.
            if (_isSpawning && BBUtils.CurTime() - _lastBugSpawnTime > BugSpawnInterval)
            {
                SpawnBug();

                _bugsToSpawn--;
                _lastBugSpawnTime = BBUtils.CurTime();
                // Clearing _isSpawning here lets the next wave start after _waveSpawnInterval.
                if (_bugsToSpawn == 0)
                {
                    _isSpawning = false;
                    _lastWaveTime = BBUtils.CurTime();
                }
            }
        }

        private void SpawnBug()
        {
            Flyer flyer = null;
            // From level 1 on, a bug is replaced by a Sheltoon whenever one particular value comes
            // up in RandomInt(0, 25).
            if (_currentLevel >= _levelToStartSpawningSheltoon && BBUtils.RandomInt(0, 25) == 5)
            {
                // Like every bug here, it enters at the right edge (x = Width) with a negative
                // speed taken between the minimum and maximum.
                flyer = new Flyer(
                    _bblast, 
                    GraphicsHolder.Instance.Sheltoon, 
                    _bblast.Width, 
                    BBUtils.RandomInt(0, BugYSpread) + _curBaseSpawnLoc, 
                    -BBUtils.RandomInt(_bugMinSpeed, _bugMaxSpeed), 
                    0,
                    0,
                    0, 
                    BusterTypes.Sheltoon);
                
                _bblast.Flyers.Add(flyer);
                return;
            }

            // Picks among BugColorsPerWave consecutive colours, starting at the seed and wrapping
            // modulo 5. Example: seed 3 with 2 colours gives floor(0..2 + 3) % 5, index 3 or 4.
            int colorIndex = (int)Math.Floor(BBUtils.RandomDouble(0, BugColorsPerWave) + _bugColorSeed) % 5;

            // Indexes 0 to 4 map to Bubble, BlackHole, Acid, Snip and Star; the default case
            // catches index 4.
            switch (colorIndex)
            {
                case 0:
                    flyer = new Flyer(
                             _bblast,
                             GraphicsHolder.Instance.BlueBug,
                             _bblast.Width,
                             BBUtils.RandomInt(0, BugYSpread) + _curBaseSpawnLoc,
                             -BBUtils.RandomInt(_bugMinSpeed, _bugMaxSpeed),
                             0,
                             0,
                             0,
                             BusterTypes.Bubble);
                    break;
                case 1:
                    flyer = new Flyer(
                             _bblast,
                             GraphicsHolder.Instance.BlackBug,
                             _bblast.Width,
                             BBUtils.RandomInt(0, BugYSpread) + _curBaseSpawnLoc,
                             -BBUtils.RandomInt(_bugMinSpeed, _bugMaxSpeed),
                             0,
                             0,
                             0,
                             BusterTypes.BlackHole);
                    break;
                case 2:
                    flyer = new Flyer(
                             _bblast,
                             GraphicsHolder.Instance.GreenBug,
                             _bblast.Width,
                             BBUtils.RandomInt(0, BugYSpread) + _curBaseSpawnLoc,
                             -BBUtils.RandomInt(_bugMinSpeed, _bugMaxSpeed),
                             0,
                             0,
                             0,
                             BusterTypes.Acid);
                    break;
                case 3:
                    flyer = new Flyer(
                             _bblast,
                             GraphicsHolder.Instance.RedBug,
                             _bblast.Width,
                             BBUtils.RandomInt(0, BugYSpread) + _curBaseSpawnLoc,
                             -BBUtils.RandomInt(_bugMinSpeed, _bugMaxSpeed),
                             0,
                             0,
                             0,
                             BusterTypes.Snip);
                    break;
                default:
                    flyer = new Flyer(
                             _bblast,
                             GraphicsHolder.Instance.YellowBug,
                             _bblast.Width,
                             BBUtils.RandomInt(0, BugYSpread) + _curBaseSpawnLoc,
                             -BBUtils.RandomInt(_bugMinSpeed, _bugMaxSpeed),
                             0,
                             0,
                             0,
                             BusterTypes.Star);
                    break;
            }

            _bblast.Flyers.Add(flyer);
           
        }

        /// <summary>
        /// Compounds the level parameters. Bugs per level go 16, 17.44 (17 used), 19.01 (19). Bugs
        /// per wave go 4, 4.32, 4.67, 5.04, so the truncated wave size first reaches 5 on level 3.
        /// Colours rise 0.2 per level up to 5, the band grows 25 px up to 400, and the wave gap
        /// grows 15%: 3000, 3450, 3967 ms.
        /// </summary>
        public void StartNextLevel()
        {
            _currentLevel++;

            _bugsInThisLevel = _bugsInThisLevel * _bugsPerLevelMultiplier;
            _bugsLeftInLevel = (int)_bugsInThisLevel;
            _bugNumberPerWave = _bugNumberPerWave * (_bugsPerWaveMultiplier);
            _bugColorsPerWave = Math.Min(5, _bugColorsPerWave + _bugColorsPerWaveAdder);
            _bugYSpread = Math.Min(_lowestYSpawnLoc, _bugYSpread + _bugYSpreadAdder);
            _waveSpawnInterval = (long)(_waveSpawnInterval * _waveSpawnMultiplier);
            // Clearing _isSpawning drops any unfinished wave; the next one starts once the wave
            // gap has passed.
            _isSpawning = false;
        }

        public void StartFeatureTeam()
        {
            // Only the bug count changes here. The feature-team spawn values come from the
            // properties while the state is FeatureTeam.
            _bugsLeftInLevel = (int)_ftBugsInThisLevel;
            _isSpawning = false;
        }

        public int BugsInLevel
        {
            get
            {
                return (int)_bugsInThisLevel;
            }
        }
    }
}
