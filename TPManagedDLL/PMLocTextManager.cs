using System.Collections.Generic;
using UnityEngine;

namespace TPManagedDLL
{
    /**
     * Textos localizados del juego (espanol e ingles).
     *
     * Los textos se leen de ficheros de texto bajo Resources (TextAsset), una linea por texto:
     *     id<TAB>texto en ingles<TAB>texto en espanol
     * Las lineas vacias y las que empiezan por '#' se ignoran. "\n" dentro de un texto es un salto de linea.
     * Los ids no distinguen mayusculas (TPLocalizedText los pasa en minusculas).
     * Se guardan los dos idiomas, asi SetCurrentLanguage vale antes o despues de cargar los ficheros.
     * Un id sin texto devuelve "#?**" (TPGameDialogManager termina el dialogo con el).
     */
    public class PMLocTextManager : Singleton<PMLocTextManager>
    {
        /// <summary>
        /// Values index the two-element text arrays built in ParseLocalizedText (eSpanish 0,
        /// eEnglish 1), so adding a language needs a larger array there.
        /// </summary>
        public enum Lang { eSpanish, eEnglish }

        private const string s_sNoText = "#?**";

        private const string m_sXTPrefix = "PMLocText";

        // id en minusculas -> textos indexados por (int)Lang
        private static Dictionary<string, string[]> m_dicTexts;
        /// <summary>
        /// Static like the table, so a language set before the first load still applies. It stays
        /// English until SetCurrentLanguage is called.
        /// </summary>
        private static Lang m_eCurrentLanguage = Lang.eEnglish;

        protected PMLocTextManager() {}

        public bool Wellcome()
        {
            if (PMLocTextManager.Instance != this)
            {
                XTrace4.XTRACEX(XTrace4.EVerbosity.Warning, PMUtils.s_sTabName, m_sXTPrefix, "PMLocTextManager is not the instance " + name);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prepara la tabla de textos. No borra lo ya cargado ni el idioma elegido.
        /// </summary>
        public static void InitializeLocTextManager()
        {
            XTrace4.XTRACEF(PMUtils.s_sTabName, m_sXTPrefix, "#>InitializeLocTextManager Lang={0}", m_eCurrentLanguage);
            // The table is only created once, so every loaded file merges into the same table.
            if (m_dicTexts == null)
                m_dicTexts = new Dictionary<string, string[]>();
        }

        public static void SetCurrentLanguage(Lang eLang)
        {
            XTrace4.XTRACEF(PMUtils.s_sTabName, m_sXTPrefix, "==SetCurrentLanguage {0}", eLang);
            m_eCurrentLanguage = eLang;
        }

        /// <summary>
        /// Carga un fichero de textos (TextAsset bajo Resources, p.ej. "GameTexts/LocTextsGlobal").
        /// </summary>
        public static void LoadLocalizedTextFile(string sResourcePath)
        {
            InitializeLocTextManager();

            TextAsset oTextAsset = Resources.Load<TextAsset>(sResourcePath);
            // A missing asset only logs, and texts already loaded stay as they were.
            if (oTextAsset == null)
            {
                XTrace4.XTRACEX(XTrace4.EVerbosity.Error, PMUtils.s_sTabName, m_sXTPrefix, "#!ERROR: no se encuentra el fichero de textos " + sResourcePath);
                return;
            }

            int iNTexts = ParseLocalizedText(oTextAsset.text, sResourcePath);
            XTrace4.XTRACEF(PMUtils.s_sTabName, m_sXTPrefix, "==LoadLocalizedTextFile {0} texts={1}", sResourcePath, iNTexts);
        }

        private static int ParseLocalizedText(string sText, string sResourcePath)
        {
            int iNTexts = 0;
            if (sText == null)
                return 0;

            // The BOM is stripped and each line loses a trailing '\r', so LF and CRLF files parse
            // the same.
            string[] sLines = sText.TrimStart('\uFEFF').Split('\n');
            for (int iLine = 0; iLine < sLines.Length; iLine++)
            {
                string sLine = sLines[iLine].TrimEnd('\r');
                // '#' must be the first character; a line with '#' after leading spaces is read as
                // an entry.
                if (sLine.Trim().Length == 0 || sLine.StartsWith("#"))
                    continue;

                string[] sFields = sLine.Split('\t');
                string sID = sFields[0].Trim().ToLowerInvariant();
                // Split always yields at least one field, so sFields[0] exists. A line without a
                // tab or with an empty id is skipped.
                if (sFields.Length < 2 || sID.Length == 0)
                {
                    XTrace4.XTRACEF(XTrace4.EVerbosity.Warning, PMUtils.s_sTabName, m_sXTPrefix, "#?Linea sin texto {0}:{1}", sResourcePath, iLine + 1);
                    continue;
                }

                // Columns after the third are ignored.
                string[] sTexts = new string[2];
                sTexts[(int)Lang.eEnglish] = Unescape(sFields[1]);
                // Sin columna de espanol se usa el ingles
                sTexts[(int)Lang.eSpanish] = (sFields.Length > 2) ? Unescape(sFields[2]) : sTexts[(int)Lang.eEnglish];

                // For a repeated id, even across files, the last one loaded wins, and the count
                // still includes the repeats.
                if (m_dicTexts.ContainsKey(sID))
                    XTrace4.XTRACEF(XTrace4.EVerbosity.Warning, PMUtils.s_sTabName, m_sXTPrefix, "#?Id repetido {0} en {1}", sID, sResourcePath);
                m_dicTexts[sID] = sTexts;
                iNTexts++;
            }
            return iNTexts;
        }

        private static string Unescape(string sField)
        {
            // Fields are trimmed first, so " Hola\nmundo " written with a literal backslash-n
            // becomes the two lines "Hola" and "mundo". Outer spaces of a text can't be kept.
            return sField.Trim().Replace("\\n", "\n");
        }

        public static string GetLocalizedText(string sTextID)
        {
            return GetLocalizedText(sTextID, false);
        }

        /// <summary>
        /// bMultiLine: la forma de los llamantes; el texto se da tal cual, con sus saltos de linea.
        /// </summary>
        public static string GetLocalizedText(string sTextID, bool bMultiLine)
        {
            string[] sTexts = null;
            // With nothing loaded or a null id, "#?**" is returned. Otherwise the id gets the same
            // trim and lowercasing as on load, so " Menu_Title" finds "menu_title".
            if (m_dicTexts != null && sTextID != null)
                m_dicTexts.TryGetValue(sTextID.Trim().ToLowerInvariant(), out sTexts);

            // The language is read on every call, so switching it needs no reload.
            string sText = (sTexts != null) ? sTexts[(int)m_eCurrentLanguage] : null;
            // An empty text counts as missing, so an empty Spanish column returns "#?**" rather
            // than the English text.
            if (string.IsNullOrEmpty(sText))
            {
                XTrace4.XTRACEF(XTrace4.EVerbosity.Warning, PMUtils.s_sTabName, m_sXTPrefix, "#?Sin texto para el id [{0}] ({1})", sTextID, m_eCurrentLanguage);
                return s_sNoText;
            }

            return sText;
        }
    }
}
