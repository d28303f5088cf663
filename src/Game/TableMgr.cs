/*
 * Loads the game's data tables through TableReader and turns their rows into typed description
 * records that callers look up by id or get as whole lists. LoadTables registers every table named
 * in TableNameList under its short name, and every later read passes that same short name with a
 * row index and a column header. Id getters try a per-table dictionary first, then the matching
 * full-row list, then a row search on the first cell, and cache what they find. List getters read
 * every row by position once and keep the list. Configuration is a single row, read once and
 * marked loaded.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Tools;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Keeps one cache per table. GetInstance returns a shared instance, but the public constructor
    /// also allows separate instances, each starting with empty caches.
    /// </summary>
    public class TableMgr
    {
        /// <summary>
        /// Created on the first GetInstance call and kept for the rest of the run; nothing in this
        /// class clears or replaces it.
        /// </summary>
        static TableMgr g_Instance = null;
        #region global config file name define

        /// <summary>
        /// Each short name serves twice: it is the file name under cfg_ExcelBasePath, and it is the
        /// key every TableReader call below uses for that table. Renaming one of these constants
        /// changes both.
        /// </summary>
        private const string cfg_WeaponTableName        = "weapon";
        private const string cfg_DropItemTableName      = "dropItem";
        private const string cfg_MonsterTableName       = "monster";
        private const string cfg_ConfigTableName        = "config";
        private const string cfg_LevelTableName         = "level";
        private const string cfg_StageTableName         = "stage";
        private const string cfg_BulletTableName        = "bullet";
        private const string cfg_DropItemContentTableName = "dropitemcontent";
        private const string cfg_ItemTableName          = "item";
        private const string cfg_SoundTableName         = "sound";
        private const string cfg_PowerTableName         = "power";
        private const string cfg_ShipTableName          = "ship";
        private const string cfg_WordTableName          = "word";
        private const string cfg_TurnTableName          = "turn";
        private const string cfg_SceneTableName         = "scene";

        /// <summary>
        /// Prefixed to each short name in LoadTables, so "weapon" is loaded from "Data/weapon".
        /// </summary>
        private const string cfg_ExcelBasePath          = "Data/";
        #endregion
        #region local data struct
        /// <summary>
        /// Sets which tables LoadTables loads and in what order. A new table needs its constant
        /// listed here too, or LoadTables never loads it.
        /// </summary>
        private string[] TableNameList = new string[]
        {
            cfg_WeaponTableName,
            cfg_DropItemTableName,
            cfg_MonsterTableName,
            cfg_ConfigTableName,
            cfg_LevelTableName,
            cfg_StageTableName,
            cfg_BulletTableName,
            cfg_DropItemContentTableName,
            cfg_ItemTableName,
            cfg_SoundTableName,
            cfg_PowerTableName,
            cfg_ShipTableName,
            cfg_WordTableName,
            cfg_TurnTableName,
            cfg_SceneTableName
        };
        /// <summary>
        /// GetConfig replaces this with a freshly read row while its isLoad flag is false. Once
        /// that row is read, the flag is true and this stored copy is returned unchanged on later
        /// calls.
        /// </summary>
        private ConfigDesc m_ConfigDesc;
        /// <summary>
        /// Per-id caches filled by the Get…Desc methods. An entry is written on the first lookup of
        /// an id, and this class never removes or refreshes it. Sounds and config have no
        /// dictionary.
        /// </summary>
        private Dictionary<int, WeaponDesc> WeaponDict = new Dictionary<int, WeaponDesc>();
        private Dictionary<int, MonsterDesc> MonsterDict = new Dictionary<int, MonsterDesc>();
        private Dictionary<int, LevelDesc> LevelDict = new Dictionary<int, LevelDesc>();
        private Dictionary<int, StageDesc> StageDict = new Dictionary<int, StageDesc>();
        private Dictionary<int, BulletDesc> BulletDict = new Dictionary<int, BulletDesc>();
        private Dictionary<int, DropItemDesc> DropItemDict = new Dictionary<int, DropItemDesc>();
        private Dictionary<int, DropItemContentDesc> DropItemContentDict = new Dictionary<int, DropItemContentDesc>();
        private Dictionary<int, ItemDesc> ItemDict = new Dictionary<int, ItemDesc>();
        private Dictionary<int, PowerDesc> PowerDict = new Dictionary<int, PowerDesc>();
        private Dictionary<int, ShipDesc> ShipDict = new Dictionary<int, ShipDesc>();
        private Dictionary<int, WordDesc> WordDict = new Dictionary<int, WordDesc>();
        private Dictionary<int, TurnDesc> TurnDict = new Dictionary<int, TurnDesc>();
        private Dictionary<int, SceneDesc> SceneDict = new Dictionary<int, SceneDesc>();

        /// <summary>
        /// Full-table lists filled by position in the Get…DescList methods. The id getters search
        /// these before going to TableReader, so once a list is filled its rows answer id lookups
        /// without a first-cell search.
        /// </summary>
        private List<WeaponDesc> WeaponList = new List<WeaponDesc>();
        private List<MonsterDesc> MonsterList = new List<MonsterDesc>();
        private List<LevelDesc> LevelList = new List<LevelDesc>();
        private List<StageDesc> StageList = new List<StageDesc>();
        private List<BulletDesc> BulletList = new List<BulletDesc>();
        private List<DropItemDesc> DropItemList = new List<DropItemDesc>();
        private List<DropItemContentDesc> DropItemContentList = new List<DropItemContentDesc>();
        private List<ItemDesc> ItemList = new List<ItemDesc>();
        private List<SoundDesc> SoundList = new List<SoundDesc>();
        private List<PowerDesc> PowerList = new List<PowerDesc>();
        private List<ShipDesc> ShipList = new List<ShipDesc>();
        private List<WordDesc> WordList = new List<WordDesc>();
        private List<TurnDesc> TurnList = new List<TurnDesc>();
        private List<SceneDesc> SceneList = new List<SceneDesc>();
        #endregion
        /// <summary>
        /// Creates the shared instance lazily on the first call. Every later call returns that same
        /// object with whatever it has cached so far.
        /// </summary>
        public static TableMgr GetInstance()
        {
            if (g_Instance == null)
            {
                g_Instance = new TableMgr();
            }
            return g_Instance;
        }

        /// <summary>
        /// Because this constructor is public, new TableMgr() works alongside GetInstance. Such an
        /// instance starts with empty caches and shares only the tables held by the static
        /// TableReader calls.
        /// </summary>
        public TableMgr()
        {
        }

        /// <summary>
        /// Registers each table under its short name, which is the name every getter below passes
        /// to TableReader. The getters therefore depend on this call having loaded their table. The
        /// config table is loaded here as well, although only GetConfig reads it.
        /// </summary>
        public void LoadTables()
        {
            foreach (string tableName in TableNameList)
            {
                // For the monster entry this passes the path "Data/monster" and the key "monster".
                TableReader.LoadResourceTable(cfg_ExcelBasePath + tableName, tableName);
            }
        }
        #region Table Info By Idx

        /// <summary>
        /// Lookup order is: the id cache, then WeaponList, then a first-cell row search in the
        /// weapon table. Whichever source answers, the result is stored under id.
        /// </summary>
        public WeaponDesc GetWeaponDesc(int id)
        {
            WeaponDesc result;
            if (!WeaponDict.TryGetValue(id, out result))
            {
                // WeaponList stays empty until GetWeaponDescList runs. Before that, this search
                // finds nothing and the lookup falls through to the table.
                result = WeaponList.Find(p => { return p.ID == id; });
                // The ID <= 0 test is what marks a miss, so a listed row whose ID is zero or
                // negative is also read again from the table.
                if (result.ID <= 0)
                {
                    result = ReadWeaponDesc(id);
                }
                // Whatever ReadWeaponDesc returned is cached, so each id reaches the table at most
                // once for the life of this instance.
                WeaponDict[id] = result;
            }
            else
            {
                result = WeaponDict[id];
            }
            return result;
        }

        /// <summary>
        /// Same three-step lookup as GetWeaponDesc, using MonsterDict, MonsterList and the monster
        /// table.
        /// </summary>
        public MonsterDesc GetMonsterDesc(int id)
        {
            MonsterDesc result;
            if (!MonsterDict.TryGetValue(id, out result))
            {
                result = MonsterList.Find(p => { return p.ID == id; });
                // A MonsterList entry with an ID of zero or below counts as not found, just as for
                // weapons.
                if (result.ID <= 0)
                {
                    result = ReadMonsterDesc(id);
                }
                MonsterDict[id] = result;
            }
            else
            {
                result = MonsterDict[id];
            }
            return result;
        }

        /// <summary>
        /// Same three-step lookup for levels. LevelList only helps after GetLevelDescList has
        /// filled it.
        /// </summary>
        public LevelDesc GetLevelDesc(int id)
        {
            LevelDesc result;
            if (!LevelDict.TryGetValue(id, out result))
            {
                result = LevelList.Find(p => { return p.ID == id; });
                if (result.ID <= 0)
                {
                    result = ReadLevelDesc(id);
                }
                // Stored even when the row came from the first-cell search, so later calls for
                // this id return this same record.
                LevelDict[id] = result;
            }
            else
            {
                result = LevelDict[id];
            }
            return result;
        }

        /// <summary>
        /// Same three-step lookup for stages. The stage records returned here carry their monster
        /// and hard-stage id lists already parsed.
        /// </summary>
        public StageDesc GetStageDesc(int id)
        {
            StageDesc result;
            if (!StageDict.TryGetValue(id, out result))
            {
                result = StageList.Find(p => { return p.ID == id; });
                if (result.ID <= 0)
                {
                    result = ReadStageDesc(id);
                }
                StageDict[id] = result;
            }
            else
            {
                result = StageDict[id];
            }
            return result;
        }

        /// <summary>
        /// Same three-step lookup for bullets, over BulletDict, BulletList and the bullet table.
        /// </summary>
        public BulletDesc GetBulletDesc(int id)
        {
            BulletDesc result;
            if (!BulletDict.TryGetValue(id, out result))
            {
                result = BulletList.Find(p => { return p.ID == id; });
                if (result.ID <= 0)
                {
                    result = ReadBulletDesc(id);
                }
                BulletDict[id] = result;
            }
            else
            {
                result = BulletDict[id];
            }
            return result;
        }

        /// <summary>
        /// Same three-step lookup for drop entries, over DropItemDict, DropItemList and the
        /// dropItem table.
        /// </summary>
        public DropItemDesc GetDropItemDesc(int id)
        {
            DropItemDesc result;
            if (!DropItemDict.TryGetValue(id, out result))
            {
                result = DropItemList.Find(p => { return p.ID == id; });
                if (result.ID <= 0)
                {
                    result = ReadDropItemDesc(id);
                }
                DropItemDict[id] = result;
            }
            else
            {
                result = DropItemDict[id];
            }
            return result;
        }

        /// <summary>
        /// Same three-step lookup for drop contents, over DropItemContentDict, DropItemContentList
        /// and the dropitemcontent table.
        /// </summary>
        public DropItemContentDesc GetDropItemContentDesc(int id)
        {
            DropItemContentDesc result;
            if (!DropItemContentDict.TryGetValue(id, out result))
            {
                result = DropItemContentList.Find(p => { return p.ID == id; });
                if (result.ID <= 0)
                {
                    result = ReadDropItemContentDesc(id);
                }
                DropItemContentDict[id] = result;
            }
            else
            {
                result = DropItemContentDict[id];
            }
            return result;
        }

        /// <summary>
        /// Same lookup order as the getters above, but without an else branch. On a cache hit, the
        /// value TryGetValue wrote into result is returned directly.
        /// </summary>
        public ItemDesc GetItemDesc(int id)
        {
            ItemDesc result;
            if (!ItemDict.TryGetValue(id, out result))
            {
                result = ItemList.Find(p => { return p.ID == id; });
                if (result.ID <= 0)
                {
                    result = ReadItemDesc(id);
                }
                ItemDict[id] = result;
            }
            return result;
        }
        /// <summary>
        /// Same lookup for power rows. A cache hit returns the value TryGetValue placed in result.
        /// </summary>
        public PowerDesc GetPowerDesc(int id)
        {
            PowerDesc result;
            if (!PowerDict.TryGetValue(id, out result))
            {
                result = PowerList.Find(p => { return p.ID == id; });
                if (result.ID <= 0)
                {
                    result = ReadPowerDesc(id);
                }
                PowerDict[id] = result;
            }
            return result;
        }
        /// <summary>
        /// Same lookup for ships, over ShipDict, ShipList and the ship table.
        /// </summary>
        public ShipDesc GetShipDesc(int id)
        {
            ShipDesc result;
            if (!ShipDict.TryGetValue(id, out result))
            {
                result = ShipList.Find(p => { return p.ID == id; });
                if (result.ID <= 0)
                {
                    result = ReadShipDesc(id);
                }
                ShipDict[id] = result;
            }
            return result;
        }
        /// <summary>
        /// Same lookup for word rows, which hold only an ID and a text key.
        /// </summary>
        public WordDesc GetWordDesc(int id)
        {
            WordDesc result;
            if (!WordDict.TryGetValue(id, out result))
            {
                result = WordList.Find(p => { return p.ID == id; });
                if (result.ID <= 0)
                {
                    result = ReadWordDesc(id);
                }
                WordDict[id] = result;
            }
            return result;
        }

        /// <summary>
        /// Same lookup for turn rows, over TurnDict, TurnList and the turn table.
        /// </summary>
        public TurnDesc GetTurnDesc(int id)
        {
            TurnDesc result;
            if (!TurnDict.TryGetValue(id, out result))
            {
                result = TurnList.Find(p => { return p.ID == id; });
                if (result.ID <= 0)
                {
                    result = ReadTurnDesc(id);
                }
                TurnDict[id] = result;
            }
            return result;
        }
        /// <summary>
        /// Reads the config row only while the stored copy's isLoad is false, which normally means
        /// only on the first call. After that, the stored copy is returned without touching
        /// TableReader.
        /// </summary>
        public ConfigDesc GetConfig()
        {
            if (!m_ConfigDesc.isLoad)
            {
                m_ConfigDesc = ReadConfigDesc();
            }
            return m_ConfigDesc;
        }
        #endregion

        #region Table List Data

        /// <summary>
        /// Fills the list once. While it is empty, rows 0 through the table's row count minus one
        /// are read and appended. If the table has no rows, the list stays empty and the row count
        /// is queried again on every call. The internal list itself is returned, so a caller that
        /// changes it also changes what later calls and GetWeaponDesc see.
        /// </summary>
        public List<WeaponDesc> GetWeaponDescList()
        {
            if (WeaponList.Count <= 0)
            {
                // Rows are read by position, 0 to totalRow - 1, not by ID. Duplicate IDs therefore
                // both appear here, while the id getters return the first match.
                int totalRow = TableReader.GetTableTotalRowNum(cfg_WeaponTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    WeaponList.Add(ReadWeaponDescByRowIndex(index));
                }
            }
            return WeaponList;
        }

        /// <summary>
        /// Count &lt;= 0 is the only guard, so a list holding even one entry is never refilled or
        /// extended.
        /// </summary>
        public List<MonsterDesc> GetMonsterDescList()
        {
            if (MonsterList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_MonsterTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    MonsterList.Add(ReadMonsterDescByRowIndex(index));
                }
            }
            return MonsterList;
        }

        /// <summary>
        /// Fills LevelList by position on the first call with rows. GetLevelDesc then finds levels
        /// in it without a first-cell search.
        /// </summary>
        public List<LevelDesc> GetLevelDescList()
        {
            if (LevelList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_LevelTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    LevelList.Add(ReadLevelDescByRowIndex(index));
                }
            }
            return LevelList;
        }

        /// <summary>
        /// Same fill-once rule as the other list getters, applied to the stage table.
        /// </summary>
        public List<StageDesc> GetStageDescList()
        {
            if (StageList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_StageTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    StageList.Add(ReadStageDescByRowIndex(index));
                }
            }
            return StageList;
        }

        /// <summary>
        /// Returns the same BulletList instance on every call, filled on the first call that finds
        /// rows.
        /// </summary>
        public List<BulletDesc> GetBulletDescList()
        {
            if (BulletList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_BulletTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    BulletList.Add(ReadBulletDescByRowIndex(index));
                }
            }
            return BulletList;
        }

        /// <summary>
        /// Fills DropItemList by position. A 3-row table gives entries for rows 0, 1 and 2 in that
        /// order.
        /// </summary>
        public List<DropItemDesc> GetDropItemDescList()
        {
            if (DropItemList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_DropItemTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    DropItemList.Add(ReadDropItemDescByRowIndex(index));
                }
            }
            return DropItemList;
        }

        /// <summary>
        /// Same fill-once rule for the dropitemcontent table.
        /// </summary>
        public List<DropItemContentDesc> GetDropItemContentDescList()
        {
            if (DropItemContentList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_DropItemContentTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    DropItemContentList.Add(ReadDropItemContentDescByRowIndex(index));
                }
            }
            return DropItemContentList;
        }

        /// <summary>
        /// Fills ItemList, which GetItemDesc also searches before the item table.
        /// </summary>
        public List<ItemDesc> GetItemDescList()
        {
            if (ItemList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_ItemTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    ItemList.Add(ReadItemDescByRowIndex(index));
                }
            }
            return ItemList;
        }

        /// <summary>
        /// Sounds are only ever read as a whole list. ReadSoundDesc takes a row index rather than
        /// an id, so sounds have no id lookup or cache dictionary.
        /// </summary>
        public List<SoundDesc> GetSoundDescList()
        {
            if (SoundList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_SoundTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    SoundList.Add(ReadSoundDesc(index));
                }
            }
            return SoundList;
        }
        /// <summary>
        /// Same fill-once rule for the power table.
        /// </summary>
        public List<PowerDesc> GetPowerDescList()
        {
            if (PowerList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_PowerTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    PowerList.Add(ReadPowerDescByRowIndex(index));
                }
            }
            return PowerList;
        }
        /// <summary>
        /// Same fill-once rule for the ship table.
        /// </summary>
        public List<ShipDesc> GetShipDescList()
        {
            if (ShipList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_ShipTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    ShipList.Add(ReadShipDescByRowIndex(index));
                }
            }
            return ShipList;
        }

        /// <summary>
        /// Same fill-once rule for the word table.
        /// </summary>
        public List<WordDesc> GetWordDescList()
        {
            if (WordList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_WordTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    WordList.Add(ReadWordDescByRowIndex(index));
                }
            }
            return WordList;
        }
        /// <summary>
        /// Same fill-once rule for the turn table.
        /// </summary>
        public List<TurnDesc> GetTurnDescList()
        {
            if (TurnList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_TurnTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    TurnList.Add(ReadTurnDescByRowIndex(index));
                }
            }
            return TurnList;
        }
        /// <summary>
        /// Scenes have this list getter and no id getter in this class, so callers find a scene by
        /// scanning the returned list.
        /// </summary>
        public List<SceneDesc> GetSceneDescList()
        {
            if (SceneList.Count <= 0)
            {
                int totalRow = TableReader.GetTableTotalRowNum(cfg_SceneTableName);
                for (int index = 0; index < totalRow; index++)
                {
                    SceneList.Add(ReadSceneDescByRowIndex(index));
                }
            }
            return SceneList;
        }
        #endregion
        #region Read by id/index
        /// <summary>
        /// Every setting comes from row 0, so any further row in the config table is ignored.
        /// StartCoin, BlastBase, OfflineBase, ShareCoin, VedioCoin and RandomWeaponCost are read as
        /// decimal, the two scale columns as float, and LevelLimit and UpLimit as long. Changing a
        /// field's type therefore also means changing the TableReader getter used for it.
        /// </summary>
        private ConfigDesc ReadConfigDesc()
        {
            ConfigDesc Desc = new ConfigDesc();
            int Idx = 0;
            Desc.nStartCoin = TableReader.GetDecimalFromTable(cfg_ConfigTableName, Idx, "StartCoin");
            Desc.nBlastBase = TableReader.GetDecimalFromTable(cfg_ConfigTableName, Idx, "BlastBase");
            Desc.fLevelAddCoinScale = TableReader.GetSingleFromTable(cfg_ConfigTableName, Idx, "LevelAddCoinScale");
            Desc.fLevelAddDamageScale = TableReader.GetSingleFromTable(cfg_ConfigTableName, Idx, "LevelAddDamageScale");
            Desc.nOfflineBase = TableReader.GetDecimalFromTable(cfg_ConfigTableName, Idx, "OfflineBase");
            Desc.nShareCoin = TableReader.GetDecimalFromTable(cfg_ConfigTableName, Idx, "ShareCoin");
            Desc.nVedioCoin = TableReader.GetDecimalFromTable(cfg_ConfigTableName, Idx, "VedioCoin");
            Desc.nRandomWeaponCost = TableReader.GetDecimalFromTable(cfg_ConfigTableName, Idx, "RandomWeaponCost");
            Desc.nLevelLimit = TableReader.GetLongFromTable(cfg_ConfigTableName, Idx, "LevelLimit");
            Desc.nUpLimit = TableReader.GetLongFromTable(cfg_ConfigTableName, Idx, "UpLimit");

            // isLoad is set only after every field is read. If any read throws, m_ConfigDesc is
            // not replaced, the flag stays false, and the next GetConfig call tries again.
            Desc.isLoad = true;

            return Desc;
        }

        /// <summary>
        /// Turns id into its decimal text, so 42 becomes "42", and finds the row whose first cell
        /// holds that text; that row is then read in full. The row is located by its first cell,
        /// while the returned ID field comes from the "ID" column.
        /// </summary>
        private WeaponDesc ReadWeaponDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_WeaponTableName, resId);
            return ReadWeaponDescByRowIndex(index);
        }

        /// <summary>
        /// Same first-cell search as ReadWeaponDesc, run on the monster table.
        /// </summary>
        private MonsterDesc ReadMonsterDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_MonsterTableName, resId);
            return ReadMonsterDescByRowIndex(index);
        }

        /// <summary>
        /// Same first-cell search, run on the level table.
        /// </summary>
        private LevelDesc ReadLevelDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_LevelTableName, resId);
            return ReadLevelDescByRowIndex(index);
        }

        /// <summary>
        /// Same first-cell search, run on the stage table.
        /// </summary>
        private StageDesc ReadStageDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_StageTableName, resId);
            return ReadStageDescByRowIndex(index);
        }

        /// <summary>
        /// Same first-cell search, run on the bullet table.
        /// </summary>
        private BulletDesc ReadBulletDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_BulletTableName, resId);
            return ReadBulletDescByRowIndex(index);
        }

        /// <summary>
        /// Same first-cell search, run on the dropItem table.
        /// </summary>
        private DropItemDesc ReadDropItemDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_DropItemTableName, resId);
            return ReadDropItemDescByRowIndex(index);
        }

        /// <summary>
        /// Same first-cell search, run on the dropitemcontent table.
        /// </summary>
        private DropItemContentDesc ReadDropItemContentDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_DropItemContentTableName, resId);
            return ReadDropItemContentDescByRowIndex(index);
        }

        /// <summary>
        /// Same first-cell search, run on the item table.
        /// </summary>
        private ItemDesc ReadItemDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_ItemTableName, resId);
            return ReadItemDescByRowIndex(index);
        }

        /// <summary>
        /// Takes a row position, not an id, and passes it straight to the row reader without any
        /// search.
        /// </summary>
        private SoundDesc ReadSoundDesc(int index)
        {
            return ReadSoundDescByRowIndex(index);
        }

        /// <summary>
        /// Same first-cell search, run on the power table.
        /// </summary>
        private PowerDesc ReadPowerDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_PowerTableName, resId);
            return ReadPowerDescByRowIndex(index);
        }

        /// <summary>
        /// Same first-cell search, run on the ship table.
        /// </summary>
        private ShipDesc ReadShipDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_ShipTableName, resId);
            return ReadShipDescByRowIndex(index);
        }

        /// <summary>
        /// Same first-cell search, run on the word table.
        /// </summary>
        private WordDesc ReadWordDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_WordTableName, resId);
            return ReadWordDescByRowIndex(index);
        }
        /// <summary>
        /// Same first-cell search, run on the turn table.
        /// </summary>
        private TurnDesc ReadTurnDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_TurnTableName, resId);
            return ReadTurnDescByRowIndex(index);
        }
        /// <summary>
        /// Same first-cell search, run on the scene table.
        /// </summary>
        private SceneDesc ReadSceneDesc(int id)
        {
            string resId = id.ToString();
            int index = TableReader.GetRowIndexByFirstCell(cfg_SceneTableName, resId);
            return ReadSceneDescByRowIndex(index);
        }
        #endregion

        #region ReadData Line
        /// <summary>
        /// Reads one weapon row by column header. Several headers differ from the field they fill:
        /// "Distance" fills MaxDistance, "BulletNum" fills MaxBulletNum, "OnceShootBullet" fills
        /// OnceShootBulletNum, "RotationSpeed" fills RotationDeltaDegree, and "FireSoundID" fills
        /// eFireSound.
        /// </summary>
        private WeaponDesc ReadWeaponDescByRowIndex(int Index)
        {
            WeaponDesc Desc = new WeaponDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_WeaponTableName, Index, "ID");
            Desc.NameKey = TableReader.GetStringFromTable(cfg_WeaponTableName, Index, "NameKey");
            Desc.DescKey = TableReader.GetStringFromTable(cfg_WeaponTableName, Index, "DescKey");
            // Enum fields take the cell's integer as is. A cast from int to an enum does not check
            // the value, so a number with no named member still becomes an enum value.
            Desc.eType = (ObjType)TableReader.GetIntFromTable(cfg_WeaponTableName, Index, "WeaponType");
            Desc.DamageScale = TableReader.GetSingleFromTable(cfg_WeaponTableName, Index, "DamageScale");
            Desc.nBulletID = TableReader.GetIntFromTable(cfg_WeaponTableName, Index, "BulletID");
            Desc.ShootSpeed = TableReader.GetSingleFromTable(cfg_WeaponTableName, Index, "ShootSpeed");
            Desc.MaxDistance = TableReader.GetSingleFromTable(cfg_WeaponTableName, Index, "Distance");
            Desc.MaxBulletNum = TableReader.GetIntFromTable(cfg_WeaponTableName, Index, "BulletNum");
            Desc.OnceShootBulletNum = TableReader.GetIntFromTable(cfg_WeaponTableName, Index, "OnceShootBullet");
            Desc.RotationDeltaDegree = TableReader.GetSingleFromTable(cfg_WeaponTableName, Index, "RotationSpeed");
            Desc.ShootDeltaDegree = TableReader.GetSingleFromTable(cfg_WeaponTableName, Index, "ShootDeltaDegree");
            Desc.eFireEffect = (ObjType)TableReader.GetIntFromTable(cfg_WeaponTableName, Index, "FireEffect");
            Desc.eFireSound = (AudioType)TableReader.GetIntFromTable(cfg_WeaponTableName, Index, "FireSoundID");
            Desc.szIconName = TableReader.GetStringFromTable(cfg_WeaponTableName, Index, "Icon");
            Desc.eGroup = (WeaponGroup)TableReader.GetIntFromTable(cfg_WeaponTableName, Index, "WeaponGroup");

            return Desc;
        }

        /// <summary>
        /// Reads one monster row. "DescKey" fills ContentKey, "DF" fills fDefense, and "Coin" fills
        /// DropCoin as a decimal.
        /// </summary>
        private MonsterDesc ReadMonsterDescByRowIndex(int Index)
        {
            MonsterDesc Desc = new MonsterDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_MonsterTableName, Index, "ID");
            Desc.NameKey = TableReader.GetStringFromTable(cfg_MonsterTableName, Index, "NameKey");
            Desc.ContentKey = TableReader.GetStringFromTable(cfg_MonsterTableName, Index, "DescKey");
            Desc.eType = (ObjType)TableReader.GetIntFromTable(cfg_MonsterTableName, Index, "Type");
            Desc.HP = TableReader.GetIntFromTable(cfg_MonsterTableName, Index, "HP");
            Desc.fDefense = TableReader.GetSingleFromTable(cfg_MonsterTableName, Index, "DF");
            Desc.eHurtEffect = (ObjType)TableReader.GetIntFromTable(cfg_MonsterTableName, Index, "HurtEffect");
            Desc.eDeadEffect = (ObjType)TableReader.GetIntFromTable(cfg_MonsterTableName, Index, "DeadEffect");
            Desc.DropID = TableReader.GetIntFromTable(cfg_MonsterTableName, Index, "DropID");
            Desc.DropCoin = TableReader.GetDecimalFromTable(cfg_MonsterTableName, Index, "Coin");
            Desc.MonGroup = (MonsterGroup)TableReader.GetIntFromTable(cfg_MonsterTableName, Index, "Group");
            Desc.fMoveTime = TableReader.GetSingleFromTable(cfg_MonsterTableName, Index, "MoveTime");
            Desc.fMoveSpeed = TableReader.GetSingleFromTable(cfg_MonsterTableName, Index, "MoveSpeed");
            Desc.fMoveDeltaTime = TableReader.GetSingleFromTable(cfg_MonsterTableName, Index, "MoveDelta");
            Desc.fRotationSpeed = TableReader.GetSingleFromTable(cfg_MonsterTableName, Index, "Rotation");
            Desc.fMaxDisFromMid = TableReader.GetSingleFromTable(cfg_MonsterTableName, Index, "MaxDis");
            // The Word cell is a comma-separated id list. Each piece that int.TryParse accepts is
            // kept in order and the rest are dropped, so "3,5,,x,7" gives [3, 5, 7] and an empty
            // cell gives an empty list.
            string words = TableReader.GetStringFromTable(cfg_MonsterTableName, Index, "Word");
            string[] arr = words.Split(',');
            Desc.MonsterTalkIDlist = new List<int>();
            int word;
            foreach (string str in arr)
            {
                // TryParse's default integer style allows surrounding spaces and a leading sign,
                // so " 12" and "-4" are both kept.
                if (int.TryParse(str,out word))
                {
                    Desc.MonsterTalkIDlist.Add(word);
                }
            }
            Desc.fTalkPercent = TableReader.GetSingleFromTable(cfg_MonsterTableName, Index, "WordProbability");
            Desc.fTalkDeltaTime = TableReader.GetSingleFromTable(cfg_MonsterTableName, Index, "TalkDelta");
            Desc.eAniType = (MonsterAniType)TableReader.GetIntFromTable(cfg_MonsterTableName, Index, "MonsterAni");
            return Desc;
        }


        /// <summary>
        /// Reads one level row. The unlock, pass and award columns use mixed numeric types: long
        /// for Unlock_Coin and Unlock_CoinCost, decimal for Pass_Coin, Pass_Damage and Award_Coin,
        /// and float for Unlock_Video.
        /// </summary>
        private LevelDesc ReadLevelDescByRowIndex(int Index)
        {
            LevelDesc Desc = new LevelDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_LevelTableName, Index, "ID");
            Desc.NameKey = TableReader.GetStringFromTable(cfg_LevelTableName, Index, "NameKey");
            Desc.IconPath = TableReader.GetStringFromTable(cfg_LevelTableName, Index, "Icon");
            Desc.LevelMap = TableReader.GetStringFromTable(cfg_LevelTableName, Index, "LevelMap");
            Desc.LevelType = TableReader.GetStringFromTable(cfg_LevelTableName, Index, "LevelType");
            // Parsed with the same keep-what-parses rule as the monster Word cell. Order and
            // duplicates are kept, so "2,2,5" gives [2, 2, 5].
            string StageStr = TableReader.GetStringFromTable(cfg_LevelTableName, Index, "Stage");
            string[] arr = StageStr.Split(',');
            Desc.StageList = new List<int>();
            int stageID;
            foreach (string str in arr)
            {
                if (int.TryParse(str, out stageID))
                {
                    Desc.StageList.Add(stageID);
                }
            }
            Desc.Unlock_PassLevelID = TableReader.GetIntFromTable(cfg_LevelTableName, Index, "Unlock_PassLevel");
            Desc.Unlock_Coin = TableReader.GetLongFromTable(cfg_LevelTableName, Index, "Unlock_Coin");
            Desc.Unlock_Damage = TableReader.GetIntFromTable(cfg_LevelTableName, Index, "Unlock_Damage");
            Desc.Unlock_VideoTime = TableReader.GetSingleFromTable(cfg_LevelTableName, Index, "Unlock_Video");
            Desc.Unlock_ItemCost = TableReader.GetIntFromTable(cfg_LevelTableName, Index, "Unlock_Item");
            Desc.Unlock_CoinCost = TableReader.GetLongFromTable(cfg_LevelTableName, Index, "Unlock_CoinCost");
            // Only a cell value of exactly 1 sets Pass_ClearMonster. Values such as 0, 2 or -1 all
            // give false.
            Desc.Pass_ClearMonster = TableReader.GetIntFromTable(cfg_LevelTableName, Index, "Pass_Monster") == 1;
            Desc.Pass_CoinTotal = TableReader.GetDecimalFromTable(cfg_LevelTableName, Index, "Pass_Coin");
            Desc.Pass_DamageTotal = TableReader.GetDecimalFromTable(cfg_LevelTableName, Index, "Pass_Damage");
            Desc.Award_Coin = TableReader.GetDecimalFromTable(cfg_LevelTableName, Index, "Award_Coin");
            Desc.Award_ItemID = TableReader.GetIntFromTable(cfg_LevelTableName, Index, "Award_Item");
            Desc.Award_WeaponID = TableReader.GetIntFromTable(cfg_LevelTableName, Index, "Award_Weapon");
            Desc.fLevelAddDamageScale = TableReader.GetSingleFromTable(cfg_LevelTableName, Index, "LevelAddDamageScale");
            return Desc;
        } 

        /// <summary>
        /// Reads one stage row. Two comma-separated id cells, MonsterID and HardStage, are turned
        /// into integer lists by the same keep-what-parses rule.
        /// </summary>
        private StageDesc ReadStageDescByRowIndex(int Index)
        {
            StageDesc Desc = new StageDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_StageTableName, Index, "ID");
            string MonsterIDStr = TableReader.GetStringFromTable(cfg_StageTableName, Index, "MonsterID");
            string[] arr = MonsterIDStr.Split(',');
            Desc.MonsterIDList = new List<int>();
            int monsterID;
            foreach (string str in arr)
            {
                if (int.TryParse(str, out monsterID))
                {
                    Desc.MonsterIDList.Add(monsterID);
                }
            }
            // MonsterNum is read on its own and is not checked against the number of ids in
            // MonsterIDList.
            Desc.TotalNum = TableReader.GetIntFromTable(cfg_StageTableName, Index, "MonsterNum");
            Desc.eType = (MonterBoardPosType)TableReader.GetIntFromTable(cfg_StageTableName, Index, "PosType");
            Desc.MinMoveSpeed = TableReader.GetSingleFromTable(cfg_StageTableName, Index, "MinSpeed");
            Desc.MaxMoveSpeed = TableReader.GetSingleFromTable(cfg_StageTableName, Index, "MaxSpeed");
            Desc.ChangeFwdProbability = TableReader.GetSingleFromTable(cfg_StageTableName, Index, "ChangeFwdprobability");
            Desc.MonsterBoardType = (ObjType)TableReader.GetIntFromTable(cfg_StageTableName, Index, "MonsterBoardType");
            Desc.BoardBlastEffect = (ObjType)TableReader.GetIntFromTable(cfg_StageTableName, Index, "BoardBlast");
            Desc.ObstacleNum = TableReader.GetIntFromTable(cfg_StageTableName, Index, "ObstacleNum");
            Desc.RandDeltaTime = TableReader.GetSingleFromTable(cfg_StageTableName, Index, "RandomDelta");
            Desc.fPingPongTime = TableReader.GetSingleFromTable(cfg_StageTableName, Index, "PingPongTime");
            Desc.fPingPongSpeed = TableReader.GetSingleFromTable(cfg_StageTableName, Index, "PingPongSpeed");
            Desc.fPingPongDeltaTime = TableReader.GetSingleFromTable(cfg_StageTableName, Index, "PingPongDelta");
            Desc.PosPrefab = TableReader.GetStringFromTable(cfg_StageTableName, Index, "PosPrefab");
            // PosPrefabStage is cast straight to WayPointType, without range checking, like the
            // other enum columns.
            Desc.PrefabStage = (WayPointType)TableReader.GetIntFromTable(cfg_StageTableName, Index, "PosPrefabStage");

            // The list is created before its cell is read, so an empty or wholly non-numeric
            // HardStage cell leaves it empty rather than null.
            Desc.HardStageList = new List<int>();
            string HardStageStr = TableReader.GetStringFromTable(cfg_StageTableName, Index, "HardStage");
            string[] arrHard = HardStageStr.Split(',');
            int hardStageID;
            foreach (string str in arrHard)
            {
                if (int.TryParse(str, out hardStageID))
                {
                    Desc.HardStageList.Add(hardStageID);
                }
            }
            Desc.HardStageOpenPercent = TableReader.GetSingleFromTable(cfg_StageTableName, Index, "HardStageOpen");
            return Desc;
        }

        /// <summary>
        /// Reads one bullet row. "BulletRange" fills BulletRadius, "BlastMask" fills MaskEffect,
        /// and "BulletRotation" fills BulletRotationSpeed.
        /// </summary>
        private BulletDesc ReadBulletDescByRowIndex(int Index)
        {
            BulletDesc Desc = new BulletDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_BulletTableName, Index, "ID");
            Desc.NameKey = TableReader.GetStringFromTable(cfg_BulletTableName, Index, "NameKey");
            Desc.DescKey = TableReader.GetStringFromTable(cfg_BulletTableName, Index, "DescKey");
            Desc.BlastDamageScale = TableReader.GetSingleFromTable(cfg_BulletTableName, Index, "BlastDamageScale");
            Desc.BlastRange = TableReader.GetSingleFromTable(cfg_BulletTableName, Index, "BlastRange");
            Desc.eType = (ObjType)TableReader.GetIntFromTable(cfg_BulletTableName, Index, "Type");
            Desc.BlastEffect = (ObjType)TableReader.GetIntFromTable(cfg_BulletTableName, Index, "BlastEffect");
            Desc.MaskEffect = (ObjType)TableReader.GetIntFromTable(cfg_BulletTableName, Index, "BlastMask");
            Desc.BulletRadius = TableReader.GetSingleFromTable(cfg_BulletTableName, Index, "BulletRange");
            Desc.BulletLength = TableReader.GetSingleFromTable(cfg_BulletTableName, Index, "BulletLength");
            Desc.BlastProbability = TableReader.GetSingleFromTable(cfg_BulletTableName, Index, "BlastProbability");
            Desc.BulletRotationSpeed = TableReader.GetSingleFromTable(cfg_BulletTableName, Index, "BulletRotation");
            return Desc;
        }
        /// <summary>
        /// Reads one drop row with exactly two ContentID columns and two ContentNum columns. A
        /// table with more slots would need new fields and reads here.
        /// </summary>
        private DropItemDesc ReadDropItemDescByRowIndex(int Index)
        {
            DropItemDesc Desc = new DropItemDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_DropItemTableName, Index, "ID");
            Desc.DescKey = TableReader.GetStringFromTable(cfg_DropItemTableName, Index, "DescKey");
            Desc.DebugDesc = TableReader.GetStringFromTable(cfg_DropItemTableName, Index, "DebugDesc");
            Desc.ContentID1 = TableReader.GetIntFromTable(cfg_DropItemTableName, Index, "ContentID1");
            Desc.ContentID2 = TableReader.GetIntFromTable(cfg_DropItemTableName, Index, "ContentID2");
            Desc.ContentNum1 = TableReader.GetIntFromTable(cfg_DropItemTableName, Index, "ContentNum1");
            Desc.ContentNum2 = TableReader.GetIntFromTable(cfg_DropItemTableName, Index, "ContentNum2");
            return Desc;
        }

        /// <summary>
        /// Reads eight fixed ContentID columns. Whatever the reader returns for each is stored, and
        /// no slot is skipped here.
        /// </summary>
        private DropItemContentDesc ReadDropItemContentDescByRowIndex(int Index)
        {
            DropItemContentDesc Desc = new DropItemContentDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_DropItemContentTableName, Index, "ID");
            Desc.NameKey = TableReader.GetStringFromTable(cfg_DropItemContentTableName, Index, "NameKey");
            Desc.ContentID1 = TableReader.GetIntFromTable(cfg_DropItemContentTableName, Index, "ContentID1");
            Desc.ContentID2 = TableReader.GetIntFromTable(cfg_DropItemContentTableName, Index, "ContentID2");
            Desc.ContentID3 = TableReader.GetIntFromTable(cfg_DropItemContentTableName, Index, "ContentID3");
            Desc.ContentID4 = TableReader.GetIntFromTable(cfg_DropItemContentTableName, Index, "ContentID4");
            Desc.ContentID5 = TableReader.GetIntFromTable(cfg_DropItemContentTableName, Index, "ContentID5");
            Desc.ContentID6 = TableReader.GetIntFromTable(cfg_DropItemContentTableName, Index, "ContentID6");
            Desc.ContentID7 = TableReader.GetIntFromTable(cfg_DropItemContentTableName, Index, "ContentID7");
            Desc.ContentID8 = TableReader.GetIntFromTable(cfg_DropItemContentTableName, Index, "ContentID8");
            return Desc;
        }

        /// <summary>
        /// Reads one item row. The price header is passed in lowercase as "price", unlike the other
        /// headers in this class.
        /// </summary>
        private ItemDesc ReadItemDescByRowIndex(int Index)
        {
            ItemDesc Desc = new ItemDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_ItemTableName, Index, "ID");
            Desc.NameKey = TableReader.GetStringFromTable(cfg_ItemTableName, Index, "NameKey");
            Desc.DescKey = TableReader.GetStringFromTable(cfg_ItemTableName, Index, "DescKey");
            Desc.Icon = TableReader.GetStringFromTable(cfg_ItemTableName, Index, "Icon");
            Desc.Level = TableReader.GetIntFromTable(cfg_ItemTableName, Index, "Level");
            Desc.eType = (ObjType)TableReader.GetIntFromTable(cfg_ItemTableName, Index, "Type");
            Desc.Price = TableReader.GetLongFromTable(cfg_ItemTableName, Index, "price");
            return Desc;
        }

        /// <summary>
        /// Sound rows have no ID column, so each sound is identified only by its row position.
        /// </summary>
        private SoundDesc ReadSoundDescByRowIndex(int Index)
        {
            SoundDesc Desc = new SoundDesc();
            Desc.eType = (AudioType)TableReader.GetIntFromTable(cfg_SoundTableName, Index, "Type");
            Desc.Name = TableReader.GetStringFromTable(cfg_SoundTableName, Index, "Name");
            Desc.Debug = TableReader.GetStringFromTable(cfg_SoundTableName, Index, "Debug");
            return Desc;
        }

        /// <summary>
        /// Reads one power row. The header "Blast Probability" contains a space and is passed
        /// exactly so. Cost and Damage are read as decimal, and Speed, OfflineCoin and the blast
        /// column as float.
        /// </summary>
        private PowerDesc ReadPowerDescByRowIndex(int Index)
        {
            PowerDesc Desc = new PowerDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_PowerTableName, Index, "ID");
            Desc.Cost = TableReader.GetDecimalFromTable(cfg_PowerTableName, Index, "Cost");
            Desc.Damage = TableReader.GetDecimalFromTable(cfg_PowerTableName, Index, "Damage");
            Desc.Speed = TableReader.GetSingleFromTable(cfg_PowerTableName, Index, "Speed");
            Desc.OfflineCoin = TableReader.GetSingleFromTable(cfg_PowerTableName, Index, "OfflineCoin");
            Desc.BlastProbability = TableReader.GetSingleFromTable(cfg_PowerTableName, Index, "Blast Probability");
            return Desc;
        }

        private ShipDesc ReadShipDescByRowIndex(int Index)
        {
            ShipDesc Desc = new ShipDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_ShipTableName, Index, "ID");
            Desc.CameraMoveSpeed = TableReader.GetSingleFromTable(cfg_ShipTableName, Index, "CameraSpeed");
            Desc.CameraRotationSpeed = TableReader.GetSingleFromTable(cfg_ShipTableName, Index, "CameraRotation");
            Desc.DescKey = TableReader.GetStringFromTable(cfg_ShipTableName, Index, "DescKey");
            // Type is read as a float and truncated toward zero by the int cast before it becomes
            // ObjType, so 3.0 and 3.9 both give 3. Every other reader here reads its Type column
            // as an int.
            Desc.eType = (ObjType)((int)TableReader.GetSingleFromTable(cfg_ShipTableName, Index, "Type"));
            Desc.MoveSpeed = TableReader.GetSingleFromTable(cfg_ShipTableName, Index, "MoveSpeed");
            Desc.NameKey = TableReader.GetStringFromTable(cfg_ShipTableName, Index, "NameKey");
            Desc.RotationSpeed = TableReader.GetSingleFromTable(cfg_ShipTableName, Index, "RotationSpeed");
            Desc.szIconName = TableReader.GetStringFromTable(cfg_ShipTableName, Index, "Icon");
            return Desc;
        }

        /// <summary>
        /// Reads only the ID and the Key text of one word row.
        /// </summary>
        private WordDesc ReadWordDescByRowIndex(int Index)
        {
            WordDesc Desc = new WordDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_WordTableName, Index, "ID");
            Desc.Key = TableReader.GetStringFromTable(cfg_WordTableName, Index, "Key");
            return Desc;
        }

        /// <summary>
        /// Reads the four timing and speed values of one turn row, all as floats.
        /// </summary>
        private TurnDesc ReadTurnDescByRowIndex(int Index)
        {
            TurnDesc Desc = new TurnDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_TurnTableName, Index, "ID");
            Desc.fStartSpeed = TableReader.GetSingleFromTable(cfg_TurnTableName, Index, "StartSpeed");
            Desc.fMaxSpeed = TableReader.GetSingleFromTable(cfg_TurnTableName, Index, "MaxSpeed");
            Desc.fExtraTime = TableReader.GetSingleFromTable(cfg_TurnTableName, Index, "ExtraTime");
            Desc.fKeepTime = TableReader.GetSingleFromTable(cfg_TurnTableName, Index, "KeepTime");
            return Desc;
        }
        /// <summary>
        /// The background and fog colour cells are kept as raw text, and nothing in this class
        /// parses them.
        /// </summary>
        private SceneDesc ReadSceneDescByRowIndex(int Index)
        {
            SceneDesc Desc = new SceneDesc();
            Desc.ID = TableReader.GetIntFromTable(cfg_SceneTableName, Index, "ID");
            Desc._BGColor = TableReader.GetStringFromTable(cfg_SceneTableName, Index, "Background");
            Desc._CameraFogColor = TableReader.GetStringFromTable(cfg_SceneTableName, Index, "CameraFog");
            return Desc;
        }
        #endregion
    }
}
