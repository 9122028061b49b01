using System;
using System.Collections.Generic;
using System.Linq;

using log4net;
using System.Reflection;

namespace MicroTwit
{
    class TweetList
    {
        List<TweetListContainer> listTweet;
        ILog log4net = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // constructor
        internal TweetList()
        {
            this.listTweet = new List<TweetListContainer>();
        }

        // Add element
        internal void addAryList(TweetBase tg)
        {
            TweetListContainer tlc = new TweetListContainer(tg);
            listTweet.Add(tlc);
            return;
        }

        // Remove element
        internal void removeAryList(long id)
        {
            // Every entry with this id is removed, duplicates included.
            listTweet.RemoveAll(x => x.Id == id);
            return;
        }

        // return the tweet list which have been deleted on twitter.
        internal List<long> getDeletedTweetList(List<TweetListContainer> newList)
        {
            List<long> deletedTweets = new List<long>();

            long minid = getMinId(newList);
            // When the new list is empty, minid is -1 and no stored post has that id, so nothing
            // is reported deleted, e.g. after a failed fetch.
            if (isExistIdInList(minid, listTweet))
            {
                // Only posts newer than the oldest fetched one are checked, because older ones
                // fall outside the fetched window and their absence proves nothing.
                foreach (TweetListContainer tweet in listTweet.FindAll(x => x.Id > minid))
                {
                    if (!isExistIdInList(tweet.Id, newList))
                    {
                        deletedTweets.Add(tweet.Id);
                    }
                }
            }

            log4net.DebugFormat("count={0}, minid={1}, will delete={2}", listTweet.Count, minid, deletedTweets.Count);
            return deletedTweets;
        }

        private bool isExistIdInList(long id, List<TweetListContainer> list)
        {
            return list.Exists(x => x.Id == id);
        }

        internal bool isExistIdInList(long id)
        {
            return isExistIdInList(id, listTweet);
        }

        internal TweetListContainer getContainer(long id)
        {
            return listTweet.Find(x => x.Id == id);
        }

        internal int Count()
        {
            return listTweet.Count;
        }

        // return the minid in the list
        private long getMinId(List<TweetListContainer> list)
        {
            // If there is not changed from the past.(e.g. no internet connection)
            // We need to return invalid id, which is -1L.
            long id = -1L;

            foreach (TweetListContainer tweet in list)
            {
                // -1 marks that nothing has been seen yet; it stays the result for an empty list.
                if (id == -1L || id > tweet.Id)
                {
                    id = tweet.Id;
                }
            }

            return id;
        }

        // return the list id over than max
        internal List<long> getOverMaxIdList(int max)
        {
            List<long> willBeDestroyed = new List<long>();
            List<long> isNotDestroy;
            if (listTweet.Count > max)
            {
                // The oldest entries sit at the front, so the first Count - max are dropped; with
                // 25 stored and max 20 that is indexes 0 to 4.
                for (int i = 0; i < listTweet.Count - max; i++) 
                {
                    willBeDestroyed.Add(listTweet[i].Id);
                }
            }

            // check whether the id will be destroy is replied from id list in the tweet will keep.
            isNotDestroy = new List<long>();
            // A post past the limit is kept when any post in its reply thread stays, so threads
            // are trimmed only as a whole.
            foreach (long id in willBeDestroyed)
            {
                List<long> relatedTweetId = getAllRelatedTweet(id);
                // A post with no replies and no parent in the list is a thread of one and needs no
                // check.
                if (relatedTweetId.Count > 1)
                {
                    bool willBeDestoryed = true;

                    foreach (long relatedId in relatedTweetId)
                    {
                        // find in the id in will delete list.
                        if (willBeDestroyed.IndexOf(relatedId) < 0)
                        {
                            // there is id which need to keep.
                            // this id cannot be deleted.
                            willBeDestoryed = false;
                            break;
                        }
                    }

                    if (!willBeDestoryed)
                    {
                        isNotDestroy.Add(id);
                    }
                }
            }

            // remove
            foreach (long id in isNotDestroy)
            {
                willBeDestroyed.Remove(id);
            }

            log4net.DebugFormat("count={0}, max={1}, will delete={2}", listTweet.Count, max, willBeDestroyed.Count);
            return willBeDestroyed;
        } 

        // return true if the id is repled by other tweet.
        internal bool isRepledByOther(long id)
        {
            bool reply = false;

            foreach (TweetListContainer ti in listTweet)
            {
                // The first matching reply stops the scan.
                if (ti.InReplyStatusId == id)
                {
                    reply = true;
                    break;
                }
            }

            return reply;
        }

        // return all id which is rally (reply or parent tweet)
        internal List<long> getAllRelatedTweet(long id)
        {
            long root = findRoot(id);

            List<long> children = findChildren(root, true);
            children.Add(root);
            // Sorted and reversed gives descending ids, newest first for the caller.
            children.Sort();
            children.Reverse();

            return children;
        }

        // find root id of the tweet
        internal long findRoot(long id)
        {
            long rootId = 0;
            TweetListContainer tlc = listTweet.Find(x => x.Id == id);
            if (tlc != null && tlc.Id == id)
            {
                if (tlc.InReplyStatusId.HasValue && isExistIdInList(tlc.InReplyStatusId.Value))
                {
                    // Recursion walks up through parents that are in the list; a parent that is
                    // missing ends the walk at the last post found.
                    rootId = findRoot(tlc.InReplyStatusId.Value);
                }
            }

            // Zero means no parent was resolved, so the given id counts as its own root.
            if (rootId != 0)
            {
                return rootId;
            }

            // myself is root
            return id;
        }

        // find chilren of a id(own id is not included)
        internal List<long> findChildren(long id, bool recursive = true)
        {
            List<long> children = new List<long>();

            foreach (TweetListContainer tlc in listTweet.FindAll(x => x.InReplyStatusId == id))
            {
                children.Add(tlc.Id);
                if (recursive)
                {
                    // Descendants are inserted before each child, so deeper replies come first;
                    // getAllRelatedTweet then sorts anyway.
                    children.InsertRange(0, findChildren(tlc.Id, true));
                }
            }

            return children;
        }
    }

    class TweetListContainer
    {
        // private member variables
        internal long Id { get; private set; }
        internal DateTimeOffset CreatedAt { get; private set; }
        internal long? InReplyStatusId { get; set; }

        // constructor
        internal TweetListContainer(TweetBase tg)
        {
            Id = tg.Id;
            CreatedAt = tg.CreatedAt;
            InReplyStatusId = tg.InReplyToStatusId;
        }
    }
}
