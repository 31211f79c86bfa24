/*
 * Builds one UI row per vehicle part type and lets the player cycle through that type's parts.
 * Setup hides the row template, creates the rows on its first call only, and refreshes the
 * parameter meter. Each row's next and previous buttons call OnSwitchButton. That method moves a
 * wrapped index into the type's part list and writes the chosen part into the vehicle parameters.
 * It then saves and rebuilds the player, relabels the row and redraws the meter.
 */
using Pelnevia.Downhill.Data;
using Pelnevia.Downhill.Players;
using Pelnevia.Downhill.SaveGame.Parameter;
using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Downhill.UI
{
    public class PartsSwitcher : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_rowPrefab;

        private VehicleParameter m_vp;
        private VehicleParameterMeter m_vpMeter;

        private bool m_initialized;

        private IPlayer m_player;

        private class PartRow
        {
            public PartsSwitcherRow row;
            public int partTypeIndex;
            public int partIndex;
        }

        private List<PartRow> m_partRows = new List<PartRow>();

        private PartsSwitcherRow CreateRow(string titleKey)
        {
            RectTransform newRow = Instantiate(m_rowPrefab);

            newRow.gameObject.name = titleKey + "_partSelection";
            // Clones join the template's parent with local layout kept; Setup has already
            // deactivated the template, so each clone is activated here.
            newRow.SetParent(m_rowPrefab.transform.parent, false);
            newRow.gameObject.SetActive(true);

            PartsSwitcherRow sw = newRow.GetComponent<PartsSwitcherRow>();
            sw.Initialize(titleKey);

            return sw;
        }

        public void Setup(VehicleParameterMeter vpMeter, IPlayer player)
        {
            m_rowPrefab.gameObject.SetActive(false);

            m_player = player;
            m_vp = m_player.activeVehicleParams;
            m_vpMeter = vpMeter;

            // Rows are built only once; later calls just replace the player and parameters the
            // existing rows' callbacks use.
            if (!m_initialized)
            {
                for (int i = 0; i < Database.PartTypeCount; ++i)
                {
                    PartRow pr = new PartRow();

                    pr.row = CreateRow(Database.PartTypes[i]);
                    pr.partTypeIndex = i;

                    PartList partList = Database.PartLists(pr.partTypeIndex);
                    pr.partIndex = partList.GetIndex(m_vp.GetPart(i));

                    // A for-loop variable is shared by every closure, so without this copy each
                    // button would see the final value of i.
                    int typeIndex = i;

                    pr.row.OnNextButton = () =>
                    {
                        OnSwitchButton(pr, typeIndex, 1);
                    };

                    pr.row.OnPrevButton = () =>
                    {
                        OnSwitchButton(pr, typeIndex, -1);
                    };

                    pr.row.UpdatePartName(m_vp.GetPart(i));

                    m_partRows.Add(pr);
                }

                m_initialized = true;
            }

            m_vpMeter.UpdateGraphics(m_vp);
        }

        private void OnSwitchButton(PartRow pr, int typeIndex, int offset)
        {
            pr.partIndex += offset;

            // Wraps in both directions: with 4 parts, index 3 + 1 becomes 0 and index 0 - 1
            // becomes 3.
            if (pr.partIndex >= Database.PartLists(pr.partTypeIndex).Count)
            {
                pr.partIndex = 0;
            }
            else if (pr.partIndex < 0)
            {
                pr.partIndex = Database.PartLists(pr.partTypeIndex).Count - 1;
            }

            // update actual values
            string partKey = Database.PartLists(pr.partTypeIndex).GetByIndex(pr.partIndex).name;
            m_vp.SetPart(typeIndex, partKey);

            //Update the player values in all cases
            m_player.Save();
            // Rebuilt on every switch, so the new part applies at once.
            m_player.CreateOrUpdateInstance(false);

            // change of graphical representation

            pr.row.UpdatePartName(partKey);
            m_vpMeter.UpdateGraphics(m_vp);
        }
    }
}
