/*
 * Keeps an equipment template list, data.listEquipTemplateData, in step with a dictionary of
 * EquipTemplateInstance keyed by each entry's equipData.GUID. SetData rebuilds the dictionary from
 * the list. UpdateLibDataByLabObj applies create and delete messages and forwards them on the
 * Bridge channel. Pack makes the list match the dictionary before saving. Lookups go by GUID, by
 * object type or by position.
 */
using System.Collections.Generic;
using LabModel_2_0_0;
using RalvoRo.LabEvent;

namespace RalvoRo
{
    public class EquipmentTemplateModelInstance
    {
        private SceneModelInstance sceneModelInstance;
        public EquipmentTemplateModel data = new EquipmentTemplateModel();

        /// <summary>
        /// One instance per GUID; a second template with a GUID already present gets no instance.
        /// </summary>
        public Dictionary<string, EquipTemplateInstance> dicEquipTemplateInstance = new Dictionary<string, EquipTemplateInstance>();

        public void SetData(SceneModelInstance sceneModelInstance, EquipmentTemplateModel data)
        {
            this.sceneModelInstance = sceneModelInstance;
            this.data = data;

            // Cleared first so a repeated SetData starts from the new list only.
            dicEquipTemplateInstance.Clear();

            foreach (EquipTemplateData equipTemplateData in data.listEquipTemplateData)
            {
                AddEquipTemplateInstance(equipTemplateData);
            }
        }

        public void UpdateLibDataByLabObj(EquipTemplateData equipTemplateData, string msgName, string strGuid)
        {
            // An empty GUID is replaced by a new random one, which is what gets removed and sent;
            // for a create message the GUID sent is this argument, not equipTemplateData's own.
            if (string.IsNullOrEmpty(strGuid))
            {
                strGuid = System.Guid.NewGuid().ToString();
            }
            switch (msgName)
            {
                case "EquipToEditorParticleEquipCreate":
                    AddEquipTemplateInstance(equipTemplateData);
                    break;
                case "EditorEquipListDelete":
                    RemoveEquipTemplateInstance(strGuid);
                    break;
            }

            // Any non-empty message name is forwarded, including ones that changed nothing above.
            if (!string.IsNullOrEmpty(msgName))
            {
                VLabMsgUtil.SendMsgByChannel(MsgChannel.Bridge, msgName, strGuid);
            }
        }

        /// <summary>
        /// Returns the new instance, or null when the GUID is already present; the list entry is
        /// added either way unless that same object is already listed.
        /// </summary>
        public EquipTemplateInstance AddEquipTemplateInstance(EquipTemplateData data)
        {
            if (!this.data.listEquipTemplateData.Contains(data))
            {
                this.data.listEquipTemplateData.Add(data);
            }

            if (!dicEquipTemplateInstance.ContainsKey(data.equipData.GUID))
            {
                EquipTemplateInstance equipTemplateInstance = new EquipTemplateInstance();
                equipTemplateInstance.SetData(sceneModelInstance, data);
                dicEquipTemplateInstance.Add(data.equipData.GUID, equipTemplateInstance);
                return equipTemplateInstance;
            }

            return null;
        }

        public void RemoveEquipTemplateInstance(string guid)
        {
            if (!string.IsNullOrEmpty(guid))
            {
                if (dicEquipTemplateInstance.ContainsKey(guid))
                {
                    dicEquipTemplateInstance.Remove(guid);
                }

                // Removes only the first list entry with this GUID; the break also ends the loop
                // right after Remove, which a foreach over the same list would not survive.
                foreach (EquipTemplateData item in data.listEquipTemplateData)
                {
                    if (item.equipData.GUID == guid)
                    {
                        data.listEquipTemplateData.Remove(item);
                        break;
                    }
                }
            }
        }

        public EquipTemplateInstance GetEquipTemplateInstance(string guid)
        {
            EquipTemplateInstance equipTemplateInstance;
            if (dicEquipTemplateInstance.TryGetValue(guid, out equipTemplateInstance))
            {
                return equipTemplateInstance;
            }

            return null;
        }

        /// <summary>
        /// Linear scan; the first match in dictionary order wins.
        /// </summary>
        public EquipTemplateInstance GetEquipTemplateInstance(int type)
        {
            foreach (KeyValuePair<string, EquipTemplateInstance> item in dicEquipTemplateInstance)
            {
                EquipTemplateInstance templateInstance = item.Value;

                if (templateInstance.LabObjectType == type)
                {
                    return templateInstance;
                }
            }

            return null;
        }

        /// <summary>
        /// Counts entries in the dictionary's enumeration order, which Dictionary does not define,
        /// so an index is not tied to insertion order; out-of-range values give null.
        /// </summary>
        public EquipTemplateInstance GetEquipTemplateInstanceByIndex(int index)
        {
            int indexValue = 0;

            foreach (KeyValuePair<string, EquipTemplateInstance> item in dicEquipTemplateInstance)
            {
                if (indexValue == index)
                {
                    return item.Value;
                }

                indexValue++;
            }

            return null;
        }

        public List<EquipTemplateInstance> GetAllEquipTemplateInstance()
        {
            return new List<EquipTemplateInstance>(dicEquipTemplateInstance.Values);
        }

        /// <summary>
        /// Makes the list match the dictionary: entries without an instance are removed, instance
        /// data missing from the list is appended, and each instance packs itself. With list [a, b]
        /// and instances for a and c, the list ends as [a, c].
        /// </summary>
        public void Pack()
        {
            List<EquipTemplateData> result = new List<EquipTemplateData>();

            foreach (EquipTemplateData item in data.listEquipTemplateData)
            {
                if (!containsEquipTemplateData(item))
                {
                    result.Add(item);
                }
            }

            // Removal happens in a second loop because changing the list during the foreach above
            // would break its enumeration.
            foreach (EquipTemplateData item in result)
            {
                data.listEquipTemplateData.Remove(item);
            }

            foreach (KeyValuePair<string, EquipTemplateInstance> item in dicEquipTemplateInstance)
            {
                EquipTemplateData equipTemplateData = item.Value.data;

                if (!data.listEquipTemplateData.Contains(equipTemplateData))
                {
                    data.listEquipTemplateData.Add(equipTemplateData);
                }

                item.Value.Pack();
            }
        }

        private bool containsEquipTemplateData(EquipTemplateData data)
        {
            foreach (KeyValuePair<string, EquipTemplateInstance> item in dicEquipTemplateInstance)
            {
                if (item.Value.data == data)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
