/*
 * Tests the TelleVan object caches and ContentManager's table reader. Cached records each cache
 * callback as text, and a restore also records whether the object was active, so a test can check
 * the order of the callbacks and that the cache reactivates the object before restoring it. Table
 * starts a fresh host and calls the private static ReadTable through reflection to get a filled
 * DataTable.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TelleVan;
using UnityEngine;
using Xunit;

// TelleVan: the object caches and the typed cells of a DataTable as ContentManager fills it.
public class TelleVanTests
{
    public class Cached : MonoBehaviour, ICachable
    {
        public List<string> Calls = new List<string>();
        public void OnReleaseToCache() { Calls.Add("release"); }
        /// <summary>
        /// The active flag is read when the callback runs; "restore:True" means the object was
        /// active again by then.
        /// </summary>
        public void OnRestoreFromCache() { Calls.Add("restore:" + gameObject.activeInHierarchy); }
    }

    [Fact]
    public void GameObjectCacheParksObjectsAndHandsThemBackNewestFirst()
    {
        GameHost.Fresh();
        GameObjectCache cache = new GameObjectCache("Tree");
        Cached a = new GameObject("A").AddComponent<Cached>();
        Cached b = new GameObject("B").AddComponent<Cached>();
        cache.Add(a.gameObject);
        cache.Add(b.gameObject);
        // Adding b twice still returns it only once. The fetches yield b, then a, then null.
        cache.Add(b.gameObject);
        Assert.False(b.gameObject.activeInHierarchy);
        // A parked object is inactive and hangs under a root named "_cache_" plus the cache's
        // name.
        Assert.Equal("_cache_Tree", b.transform.parent.name);

        Assert.Same(b.gameObject, cache.Fetch());
        Assert.Same(a.gameObject, cache.Fetch());
        Assert.Null(cache.Fetch());
        Assert.True(a.gameObject.activeInHierarchy);
        Assert.Null(a.transform.parent);
        // b gets one release and one restore, even though it was added twice.
        Assert.Equal(new[] { "release", "restore:True" }, b.Calls);

        // An object destroyed while cached is skipped
        cache.Add(a.gameObject);
        cache.Add(b.gameObject);
        // b was added last but is destroyed while parked, so Fetch skips it and returns a.
        UnityEngine.Object.DestroyImmediate(b.gameObject);
        Assert.Same(a.gameObject, cache.Fetch());
    }

    [Fact]
    public void ObjectCacheCallsTheComponentAndReactivatesIt()
    {
        GameHost.Fresh();
        ObjectCache<Cached> cache = new ObjectCache<Cached>("Bullet");
        Cached a = new GameObject("A").AddComponent<Cached>();
        Cached b = new GameObject("B").AddComponent<Cached>();
        cache.Add(a);
        cache.Add(b);
        // ObjectCache names its root "_" plus the name plus "Cache".
        Assert.Equal("_BulletCache", a.transform.parent.name);

        Assert.Same(b, cache.Fetch());
        Assert.Same(a, cache.Fetch());
        Assert.Null(cache.Fetch());
        Assert.Equal(new[] { "release", "restore:True" }, a.Calls);

        // With the root destroyed, its cached objects went along: nothing to fetch
        cache.Add(a);
        // Destroying the root destroys the objects parked under it, so Fetch finds nothing.
        UnityEngine.Object.DestroyImmediate(cache.root);
        Assert.Null(cache.Fetch());
    }

    [Fact]
    public void GameObjectCachePoolAfterSafeDestroyCachesUnderItsNewRoot()
    {
        GameHost.Fresh();
        GameObjectCachePool<int> pool = new GameObjectCachePool<int>("Tree");
        pool.Add(1, new GameObject("A"));
        pool.SafeDestroy();
        EngineHost.Frame();

        GameObject b = new GameObject("B");
        pool.Add(1, b);
        // After SafeDestroy and a frame, Add builds a new root. The object hangs one level below
        // it, under the cache for its key.
        Assert.Same(pool.root.transform, b.transform.parent.parent);
    }

    private static TelleVan.DataTable Table(string name)
    {
        GameHost.Fresh();
        // If ReadTable is renamed or changes its binding, GetMethod returns null and Invoke throws
        // NullReferenceException.
        MethodInfo read = typeof(ContentManager).GetMethod("ReadTable", BindingFlags.NonPublic | BindingFlags.Static);
        return (TelleVan.DataTable)read.Invoke(null, new object[] { name });
    }

    [Fact]
    public void DataTableReadsTypedCellsWithDefaultsAndParseErrors()
    {
        TelleVan.DataTable mission = Table("Mission");
        Assert.Equal("JobDetails", mission.columnNames[4]);
        Assert.Equal(1000, mission.GetInt(0, 0));
        Assert.Equal(180L, mission.GetLong(0, 3));
        Assert.Equal(MissionType.NormalPickPatientMission, mission.GetEnum<MissionType>(0, 2));
        Assert.Equal(new Vector2(1, 1001), mission.GetVector2(0, 4));
        // The same cell yields the default 7 through GetFloat, yet GetInt with no default throws
        // FormatException on it.
        Assert.Equal(7f, mission.GetFloat(0, 1, 7f));
        Assert.Throws<FormatException>(() => mission.GetInt(0, 1));
        Assert.Throws<FormatException>(() => mission.GetBool(0, 2));
        // int is not an enum, so GetEnum throws ArgumentException.
        Assert.Throws<ArgumentException>(() => mission.GetEnum<int>(0, 2));

        TelleVan.DataTable task = Table("Task");
        // FindIndex returns -1 when no row starts with "2001", and indexing the row would then
        // throw.
        int endless = task.rows.FindIndex(r => r[0] == "2001");
        Assert.Equal("", task.rows[endless][10]);
        // An empty cell yields the given default for int, string and bool, and Vector2.zero when
        // no default is given.
        Assert.Equal(9, task.GetInt(endless, 10, 9));
        Assert.Equal("none", task.GetString(endless, 10, "none"));
        Assert.True(task.GetBool(endless, 10, true));
        Assert.Equal(Vector2.zero, task.GetVector2(endless, 10));
        Assert.Equal(Vector2.zero, mission.GetVector2(3, 4));
    }
}
