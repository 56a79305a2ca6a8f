/*
 * Pools strings so that equal strings share one instance, holding only weak references so pooled
 * strings can still be collected. Buckets are keyed by hash code, and each bucket is a linked
 * list. GetReference searches a bucket under one static lock, prunes dead references as it goes,
 * and pools the argument itself when no equal live string is found. Pack removes dead references
 * from every bucket and drops buckets left empty. Disabled makes both calls bypass the pool.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading;

#endregion // Using Directives

namespace Aim
{
  public static class StringReference
  {
    #region Private

    /// <summary>
    /// The next node is read before Remove because a removed node no longer links to its successor.
    /// </summary>
    private static void
    ReleaseCollectedNodes(LinkedList<WeakReference> list)
    {
      if (list.Count > 0)
      {
        var current = list.First;

        while (null != current)
        {
          var weak = current.Value;
          var isCollected = false;

          if (null == weak)
          {
            isCollected = true;
          }
          else if (null == weak.Target)
          {
            isCollected = true;
          }

          if (isCollected)
          {
            var prev = current;
            current = current.Next;

            list.Remove(prev);
          }
          else
          {
            current = current.Next;
          }
        }
      }
    }

    // Fields

    private static readonly object SLOCK = new object();
    /// <summary>
    /// Different strings with equal hash codes share one list, so lookups also compare the full
    /// text.
    /// </summary>
    private static readonly
    Dictionary<int, LinkedList<WeakReference>> s_StringReferences = new Dictionary<int, LinkedList<WeakReference>>(1024);
    private static volatile bool s_DisableCache = false;

    #endregion // Private

    #region Public

    public static bool Disabled
    {
      get
      {
        return s_DisableCache;
      }
      set
      {
        s_DisableCache = value;
      }
    }

    /// <summary>Fetches a reference for (potentially) common string and
    /// and assigns that reference to the argument. </summary>
    public static void
    SwapReference(ref string baseline)
    {
      baseline = GetReference(baseline);
    }

    /// <summary>Fetches a reference for (potentially) common string.</summary>
    public static string
    GetReference(string baseline)
    {
      return GetReference(baseline, false);
    }

    /// <summary>Fetches a reference for (potentially) common string.
    /// If the passed-in string is null, and the second argument is true,
    /// the string.Empty is returned.</summary>
    public static string
    GetReference(string baseline, bool emptyIfNull)
    {
      // When disabled, the argument comes back unchanged and no shared state is touched.
      if (s_DisableCache)
      {
        return baseline ?? (emptyIfNull ? string.Empty : null);
      }

      if (null == baseline)
      {
        return emptyIfNull ? string.Empty : null;
      }

      if (baseline.Length == 0)
      {
        return string.Empty;
      }

      string cached = null;

      try
      {
        lock (SLOCK)
        {
          var hashCode = baseline.GetHashCode();

          // First fetch

          LinkedList<WeakReference> values;

          if (s_StringReferences.TryGetValue(hashCode, out values))
          {
            // Second fetch

            if (values.Count > 0)
            {
              var current = values.First;

              while (current != null)
              {
                var weak = current.Value;
                var isCollected = false;

                if (null == weak)
                {
                  isCollected = true;
                }
                else
                {
                  // A null target means the string was collected, so its node is pruned during the
                  // search.
                  var value = weak.Target as string;

                  if (null == value)
                  {
                    isCollected = true;
                  }
                  else
                  {
                    if (baseline.Equals(value))
                    {
                      cached = value;
                      // The search stops at the first match, so nodes after it are not pruned in
                      // this call.
                      break;
                    }
                  }
                }

                if (isCollected)
                {
                  var prev = current;
                  current = current.Next;

                  values.Remove(prev);
                }
                else
                {
                  current = current.Next;
                }
              }
            }
          }

          if (null == cached)
          {
            cached = baseline;

            // values is null only when no bucket exists. A bucket that pruning has emptied is
            // reused.
            if (null == values)
            {
              values = new LinkedList<WeakReference>();
              s_StringReferences.Add(hashCode, values);
            }

            // For example, a first call with one "abc" instance pools it. A later call with
            // another equal "abc" returns that first instance.
            values.AddFirst(new WeakReference(cached));
          }

          Monitor.PulseAll(SLOCK);
        }
      }
      catch
      {
        // If the pooling throws, the caller still gets its own string back, unpooled.
        cached = baseline;
      }

      return cached;
    }

    // Packer

    /// <summary>
    /// Removes all collected WeakReferences from the internal pool.
    /// Call this method when your application is not under extreme load 
    /// and there are sufficient unused string references to be removed.
    /// </summary>
    public static void
    Pack()
    {
      if (s_DisableCache)
      {
        return;
      }

      try
      {
        lock (SLOCK)
        {
          if (s_StringReferences.Count == 0)
          {
            return;
          }

          var remove = new List<int>(s_StringReferences.Count / 4 + 1);

          foreach (var entry in s_StringReferences)
          {
            var values = entry.Value;

            ReleaseCollectedNodes(values);

            if (values.Count == 0)
            {
              remove.Add(entry.Key);
            }
          }

          // Keys are removed after the loop because changing a Dictionary while enumerating it
          // throws.
          foreach (var key in remove)
          {
            s_StringReferences.Remove(key);
          }

          Monitor.PulseAll(SLOCK);
        }
      }
      catch
      {
      }
    }

    #endregion // Public
  }
}
