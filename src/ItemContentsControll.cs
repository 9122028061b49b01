/*
 * Manages the displayed list of timeline items: it switches among several collections by mode and
 * offers insertion, removal, lookup by position or tweet, and time-ordered placement. The
 * collections are held in static fields, so every instance shares whichever collection the last
 * constructor or setMode selected. A busy flag with a bounded wait gives callers a cooperative
 * lock. getLock sets it, releaseLock clears it, and insertItemContent declines to insert while it
 * stays set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading;
using log4net;

namespace MicroTwit
{
    class ItemContentsControll
    {
        ILog log4net = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, so a new instance replaces the shared list and resets the current collection to
        /// a fresh empty one until setMode is called.
        /// </summary>
        static List<ObservableCollection<ItemContent>> itemContentsList;
        static ObservableCollection<ItemContent> itemContents;

        private object thisLock = new object();
        /// <summary>
        /// Busy flag set by getLock and cleared by releaseLock; thisLock guards it only inside
        /// getLock.
        /// </summary>
        private bool locking;

        private const int    MAX_RETRY_COUNT = 10;
        private const int    LOCK_WAIT_INTERVAL = 10;

        internal ItemContentsControll(List<ObservableCollection<ItemContent>> ItemContentsList)
        {
            itemContentsList = ItemContentsList;
            itemContents = new ObservableCollection<ItemContent>();
        }

        /// <summary>
        /// mode indexes itemContentsList, and the chosen collection becomes the target of every
        /// other method.
        /// </summary>
        internal void setMode(int mode)
        {
            itemContents = itemContentsList[mode];
        }

        internal ObservableCollection<ItemContent> getItemContents()
        {
            return itemContents;
        }

        internal bool insertItemContent(ItemContent ic, int position = 0)
        {
            log4net.InfoFormat("count={0}, position={1}, text={2}", itemContents.Count, position, ic?.Message);

            bool    ret = false;

            // Inserts only if the busy flag clears within the wait, ic is not null and position is
            // at most Count; position equal to Count appends. Otherwise returns false.
            if (waitLock() && (ic != null) && position <= itemContents.Count)
            {
                itemContents.Insert(position, ic);
                ret = true;
            }
            return ret;
        }

        internal void removeItemContent(int position)
        {
            log4net.InfoFormat("count={0}, position={1}", itemContents.Count, position);
            if ((position >= 0) && (position < itemContents.Count))
            {
                itemContents.RemoveAt(position);
            }
        }

        internal ItemContent getItem(int position)
        {
            if ((position < 0) || (position >= itemContents.Count))
            {
                return null;
            }
            return itemContents[position];
        }

        /// <summary>
        /// Scans the whole collection without stopping, so if several items share the tweet id and
        /// instance the last one is returned; null if none match.
        /// </summary>
        internal ItemContent getItemContentByTweetId(long tweetid, int instance)
        {
            ItemContent ret = null;
            foreach (ItemContent item in itemContents)
            {
                if ((item.TweetId == tweetid) && (item.Instance == instance))
                {
                    ret = item;
                }
            }
            return ret;
        }

        /// <summary>
        /// Counts the items before the first match, so a match in the third item gives 2; returns
        /// -1 when nothing matches.
        /// </summary>
        internal int getTargetIndex(long tweetid, int instance)
        {
            int temp = 0;
            bool find = false;

            foreach (ItemContent item in itemContents)
            {
                if ((item.TweetId == tweetid) && (item.Instance == instance))
                {
                    find = true;
                    break;
                }
                temp++;
            }

            if (!find)
            {
                return -1;
            }
            return temp;
        }

        internal ItemContent getItemContentByIndex(int index)
        {
            if ((index < 0) || (index >= itemContents.Count))
            {
                return null;
            }
            return itemContents[index];
        }

        /// <summary>
        /// Assumes the collection is ordered newest first and returns the index of the first item
        /// older than time. For example, with 10:05, 10:03, 10:01 and time 10:02 it returns 2. If
        /// no item is older, it returns Count, the end of the collection.
        /// </summary>
        internal int getSuitablePosition(DateTimeOffset time)
        {
            int position = itemContents.Count;
            for (int index = 0; index < itemContents.Count; index++)
            {
                if (itemContents[index].TweetTimeOrg < time)
                {
                    position = index;
                    break;
                }
            }
            log4net.InfoFormat("time={0}, position={1}", time, position);
            return position;
        }

        /// <summary>
        /// If the flag is already set, waits up to MAX_RETRY_COUNT sleeps of LOCK_WAIT_INTERVAL ms
        /// (about 100 ms) while holding thisLock. It takes the flag only if it has cleared, and
        /// returns whether the caller now owns it.
        /// </summary>
        internal bool getLock()
        {
            bool ret = false;

            lock (thisLock)
            {
                if (locking)
                {
                    waitLock();
                }
                if (!locking)
                {
                    locking = true;
                    ret = true;
                }
            }

            log4net.InfoFormat("{0}", ret);
            return ret;
        }

        internal void releaseLock()
        {
            log4net.Debug("");
            locking = false;
        }

        /// <summary>
        /// Returns true as soon as the flag is clear, or false once ten 10 ms sleeps leave it still
        /// set.
        /// </summary>
        private bool waitLock()
        {
            int count = 0;
            while (locking && (count < MAX_RETRY_COUNT))
            {
                Thread.Sleep(LOCK_WAIT_INTERVAL);
                count++;
            }

            return !locking;
        }
        
        internal void moveContent(int target, int idxBase)
        {
            log4net.InfoFormat("target={0}, base={1}", target, idxBase);
            itemContents.Move(target, idxBase);
        }
        
   }
}
