/*
 * Keeps a static list of pooled drawing buffers and evicts idle ones when their number passes
 * GlobalSettings.MemoryPolicy. A buffer joins through BackBufferPool.Add and leaves through its
 * own Dispose, which removes it from the list. Buffers flagged curentlyUsed are never evicted or
 * freed by the pool. BackBuffer wraps a bitmap and opens a GraphicsWrapper on it the first time
 * one is asked for.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ThrottleExplorer.Util.Images
{
    public abstract class PooledBuffer : IDisposable
    {
        /// <summary>
        /// Eviction score: Add disposes the idle buffer with the lowest value, and each eviction
        /// pass raises the score by 2 for buffers in use and lowers it by 2 for idle ones.
        /// </summary>
        public long TimeToLoad=0;
        public int UsedTimes=0;
        /// <summary>
        /// Buffers marked in use are skipped by FreeAll and are never picked for eviction in Add.
        /// </summary>
        public bool curentlyUsed = false;
        bool _disposed = false;

        public bool Disposed
        {
          get { return _disposed; }
        }

        /// <summary>
        /// Removes the buffer from the pool list and then marks it disposed; derived classes free
        /// their own resources first and then call this.
        /// </summary>
        public virtual void Dispose()
        {
            BackBufferPool.pool.Remove(this);
            _disposed = true;
        }
    }

    public class BackBufferPool
    {
        /// <summary>
        /// Recounted by scanning the whole list on every read, and only idle buffers are counted.
        /// </summary>
        static int Count { get { int d = 0; foreach (PooledBuffer c in pool) { if (!c.curentlyUsed) d++; } return d; } }
        public static void FreeAll()
        {
            // Idle buffers are gathered first because Dispose removes each one from pool, and
            // removing while a foreach walks pool would throw.
            List<IDisposable> idle = new List<IDisposable>();
            foreach (PooledBuffer b in pool)
            {
                if (!b.curentlyUsed)
                {
                    idle.Add(b);
                }
            }
            foreach (IDisposable b in idle)
            {
                b.Dispose();
            }
        }
        internal static List<PooledBuffer> pool = new List<PooledBuffer>();
        public static void Add(PooledBuffer bf)
        {
            // A buffer already in the list is not added twice; only its UsedTimes count goes up.
            if (pool.Contains(bf))
            {
                bf.UsedTimes++;
            }
            else
            {
                
                // A MemoryPolicy of 10 turns eviction off; otherwise idle buffers are disposed
                // while their count exceeds the policy. For example, policy 2 with idle scores 5,
                // 3 and 8 evicts the buffer scored 3 and then stops at two.
                if (Count > GlobalSettings.MemoryPolicy && GlobalSettings.MemoryPolicy != 10)
                {
                    // Ends the loop once no idle buffer is left to evict.
                    bool noneIdle = false;
                    while (Count > GlobalSettings.MemoryPolicy && !noneIdle)
                    {
                        PooledBuffer lowest = null;
                        long lowestScore = 0;
                        foreach (PooledBuffer b in pool)
                        {
                            // The score is compared before this pass adjusts it, so the choice
                            // uses the value left by the previous pass.
                            if ((lowest == null || b.TimeToLoad < lowestScore) && !b.curentlyUsed)
                            {
                                lowest = b;
                                lowestScore = b.TimeToLoad;
                            }
                            if (b.curentlyUsed)
                                b.TimeToLoad+=2;
                            if(!b.curentlyUsed)
                                b.TimeToLoad-=2;
                        }
                        if (lowest != null)
                        {
                            lowest.Dispose();
                        }
                        else
                        {
                            noneIdle = true;
                        }
                    }
                }
                // bf joins only after eviction, so it is never evicted during its own Add.
                pool.Add(bf);
            }
        }
    }

    public class BackBuffer  : PooledBuffer
    {

        Bitmap bitmap = null;
        GraphicsWrapper g = null;
        public Bitmap bm { get { return bitmap; } }
        public GraphicsWrapper G
        {
            get
            {
                // The GraphicsWrapper is created on first read and then reused; once Dispose has
                // cleared the bitmap, this returns null.
                if (g == null)
                {
                    if (bitmap != null)
                    {
                        g = new GraphicsWrapper( System.Drawing.Graphics.FromImage(bitmap));
                    }
                }
                return g;
            }
        }

        public BackBuffer(Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public override void Dispose()
        {
            if (bitmap != null)
            {
                lock (bitmap)
                {
                    bitmap.Dispose();
                    bitmap=null;
                }
            }
            if (g  != null)
            {
                lock (g)
                {

                    g.Dispose();
                    g=null;
                }
            }
            base.Dispose();
        }
    }

   
}
