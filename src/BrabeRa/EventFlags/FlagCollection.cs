using UnityEngine;

namespace BrabeRa.EventFlags
{
    [CreateAssetMenu]
    public class FlagCollection : SOCollection.SOCollector<Flag>
    {
        //flag methods
        public bool GetFlag(string name)
        {
            // Unknown flags read as false.
            var flag = GetObject(name);
            return flag != null ? (bool)flag : false;
        }

        public void SetFlag(string name, bool value)
        {
            //try to find flag with the string and set the value
            Flag flag = runtimeCollection.Find(F => F.name == name);

            //if flag doesn't exist, create a new instance and add to list
            if (flag == null)
            {
                flag = CreateInstance<Flag>();
                runtimeCollection.Add(flag);
                // The name is set before Value so the lookup finds it, although nobody is
                // registered on a new flag yet.
                flag.name = name;
                flag.Value = value;
            }
            else
            {
                flag.Value = value;
            }
        }
    }
}
