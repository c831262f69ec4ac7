/*
 * Looks up a GameObject by name among the children of a parent. It can walk the whole subtree,
 * follow a slash-separated path, skip inactive objects, and deactivate what it finds. A miss is
 * reported through an XTrace4 tab line and the Unity console, and a debugger break is requested.
 */
using TPManagedDLL;
using UnityEngine;

namespace TPManagedDLL
{
    public class PMUtils
    {
        /// <summary>
        /// Tab name under which every XTrace4 line from this class appears.
        /// </summary>
        public const string s_sTabName = "TPMngd";

        /// <summary>
        /// Searches depth-first, testing each child's name before entering that child's own
        /// children. So with direct children A (holding a descendant X) and then X, a recursive
        /// search for X returns A's descendant. Returns null when nothing matches. Callers leave
        /// iRecurseLevel at 0, so only the outermost call reports a miss.
        /// </summary>
        public static GameObject FindObjectInChildren(GameObject oParent, string sName, bool bRecurseChildren = false, bool bOnlyActive = false, bool bShowError = true, bool bDisableIfFound = false, int iRecurseLevel = 0)
        {
            GameObject oFound = null;

            // give it a path "Level1/Level2/Level3;
            // hierarchically disambiguate for duplicate GO in levels
            if (sName.Contains("/"))
            {
                // A path such as "A/B/C" is split at the first slash. "A" is looked up under
                // oParent, then "B/C" is searched under that result at the same level, so objects
                // with the same name in other branches are never picked.
                int firstDelimiter = sName.IndexOf('/');
                string nextToSearch = sName.Substring(0, firstDelimiter);
                // The segment lookup runs one level deeper so it stays silent about its own miss,
                // and it never disables the intermediate object. The error below names both the
                // missing segment and the full path instead.
                GameObject parentToUse = FindObjectInChildren(oParent, nextToSearch, bRecurseChildren, bOnlyActive, bShowError, false, iRecurseLevel + 1);
                if (parentToUse == null)
                {
                    if (bShowError)
                    {
                        TPManagedDLL.XTrace4.XTRACEX(s_sTabName, "PMUtils", "#!Error no se ha encontrado " + nextToSearch + " al buscar " + sName);
                        TPManagedDLL.XTrace4.XTRACEX(s_sTabName, "PMUtils", "#!A partir del padre: " + oParent.name);
                        UnityEngine.Debug.LogError("Error no se ha encontrado " + nextToSearch + " al buscar " + sName);
                        UnityEngine.Debug.Log("A partir del padre: " + oParent.name);
                        UnityEngine.Debug.DebugBreak();
                    }
                    return null;
                }
                string newsName = sName.Substring(firstDelimiter + 1);
                return FindObjectInChildren(parentToUse, newsName, bRecurseChildren, bOnlyActive, bShowError, bDisableIfFound, iRecurseLevel); ;
            }

            foreach (Transform child in oParent.transform)
            {
                GameObject childGO = child.gameObject;
                // bOnlyActive only filters the name match; inactive children are still descended
                // into when recursing.
                if ((bOnlyActive && childGO.activeInHierarchy) || !bOnlyActive)
                {
                    if (childGO.name == sName)
                    {
                        oFound = childGO;
                        break;
                    }
                }
                if (bRecurseChildren && childGO.transform.childCount > 0)
                {
                    oFound = FindObjectInChildren(childGO, sName, true, bOnlyActive, bShowError, bDisableIfFound, iRecurseLevel + 1);
                    if (oFound != null)
                        break;
                }
            }
            // Nested calls stay silent, so a plain search that fails is reported once, by the
            // top-level call.
            if (oFound == null && iRecurseLevel == 0 && bShowError)
            {
                TPManagedDLL.XTrace4.XTRACEX(s_sTabName, "PMUtils", "Error no se ha encontrado " + sName + " en la escena");
                UnityEngine.Debug.LogError("Error no se ha encontrado " + sName + " en la escena");
                UnityEngine.Debug.DebugBreak();
            }
            else if(bDisableIfFound && oFound != null)
            {
                // When requested, the found object is deactivated before being returned, so the
                // caller receives an inactive object.
                TPManagedDLL.XTrace4.XTRACEX(s_sTabName, "PMUtils", "==Encontrado " + sName + " en la escena. Lo desactiva");
                oFound.SetActive(false);
            }
            return oFound;
        }
    }
}
