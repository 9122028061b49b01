/*
 * Builds, once per construction, an in-memory list of the configured accounts read through
 * AccountItemsControl, each tagged with its position, instance name and kind. Getters look entries
 * up by that position. On an empty list they return null or INSTANCE_KIND.NONE; otherwise they
 * pass the index straight to the list indexer.
 */
using MicroTwit.Preferences;
using System.Collections.Generic;

namespace MicroTwit
{
    class InstanceManager
    {
        internal class Instance
        {
            internal int index;
            internal string name;
            internal AccountItems.INSTANCE_KIND  kind;
            internal AccountItems items;

            internal Instance(int _index, string _name, AccountItems.INSTANCE_KIND _kind, AccountItems _items)
            {
                index = _index;
                name = _name;
                kind = _kind;
                items = _items;
            }
        }
        internal List<Instance> instances;

        internal InstanceManager()
        {
            instances = new List<Instance>();

            // Each new InstanceManager reads the accounts again, so its list reflects the settings
            // at construction time and later changes need a new object.
            AccountItemsControl control = new Preferences.AccountItemsControl();
            for (int lp = 0; lp < control.Count(); lp++)
            {
                AccountItems item = control.getAccountItem(lp);
                addInstance(new Instance(lp, item.InstanceName, item.InstanceKind, item));
            }
        }

        internal string getName(int instance)
        {
            if (instances.Count != 0)
            {
                return instances[instance].name;
            }
            return null;
        }

        internal AccountItems.INSTANCE_KIND getKind(int index)
        {
            if (instances.Count != 0)
            {
                return instances[index].kind;
            }
            return AccountItems.INSTANCE_KIND.NONE;
        }

        internal AccountItems getAccountItems(int instance)
        {
            if (instances.Count != 0)
            {
                return instances[instance].items;
            }
            return null;
        }

        internal int getCount()
        {
            return instances.Count;
        }
        private void addInstance(Instance instance)
        {
            instances.Add(instance);
        }
    }
}
