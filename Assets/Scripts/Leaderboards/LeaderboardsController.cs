/*
 * Keeps a ten-entry high-score table in PlayerPrefs under the keys Score_00 to Score_09, with a
 * matching _name key for each. Start fills any missing entry with 0 and "AAA" and loads all ten
 * into the scores and scorenames arrays. On a score screen it also writes each entry into a Text
 * object. SetRunDistance finds the new rank from the stored values, shifts the in-memory arrays
 * down and writes all ten entries back, so it depends on Start having loaded the arrays first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardsController : MonoBehaviour {
    /// <summary>
    /// Index 0 is the top rank, and index i mirrors the key Score_0i.
    /// </summary>
    int[] scores = new int[10];
    string[] scorenames = { "AAA", "AAA", "AAA", "AAA", "AAA", "AAA", "AAA", "AAA", "AAA", "AAA" };

    /// <summary>
    /// When true, Start also needs scene objects named "Score (0)" to "Score (9)" that each carry a
    /// Text component.
    /// </summary>
    public bool isScoreScreen;

    // Use this for initialization
    void Start() {
        
        //si la puntuación ya existe no la guardamos, y cogemos el valor guardado
        if (  PlayerPrefs.GetInt("Score_00", -1) == -1 ) {
            // -1 is the default passed to GetInt, so a missing key is reset to 0, and so is a
            // stored -1.
            PlayerPrefs.SetInt("Score_00" , 0);
        }
        if ( PlayerPrefs.GetInt("Score_01", -1) == -1) {
            PlayerPrefs.SetInt("Score_01", 0);
        }
        if ( PlayerPrefs.GetInt("Score_02", -1) == -1) {
            PlayerPrefs.SetInt("Score_02", 0);
        }
        if ( PlayerPrefs.GetInt("Score_03", -1) == -1) {
            PlayerPrefs.SetInt("Score_03", 0);
        }
        if ( PlayerPrefs.GetInt("Score_04", -1) == -1) {
            PlayerPrefs.SetInt("Score_04", 0);
        }
        if ( PlayerPrefs.GetInt("Score_05", -1) == -1) {
            PlayerPrefs.SetInt("Score_05", 0);
        }
        if (PlayerPrefs.GetInt("Score_06", -1) == -1) {
            PlayerPrefs.SetInt("Score_06", 0);
        }
        if (PlayerPrefs.GetInt("Score_07", -1) == -1) {
            PlayerPrefs.SetInt("Score_07", 0);
        }
        if (PlayerPrefs.GetInt("Score_08", -1) == -1) {
            PlayerPrefs.SetInt("Score_08", 0);
        }
        if (PlayerPrefs.GetInt("Score_09", -1) == -1) {
            PlayerPrefs.SetInt("Score_09", 0);
        }

        if (PlayerPrefs.GetString("Score_00_name", "-1") == "-1") {
            PlayerPrefs.SetString("Score_00_name", scorenames[0]);
        }
        if (PlayerPrefs.GetString("Score_01_name", "-1") == "-1") {
            PlayerPrefs.SetString("Score_01_name", scorenames[1]);
        }
        if (PlayerPrefs.GetString("Score_02_name", "-1") == "-1") {
            PlayerPrefs.SetString("Score_02_name", scorenames[2]);
        }
        if (PlayerPrefs.GetString("Score_03_name", "-1") == "-1") {
            PlayerPrefs.SetString("Score_03_name", scorenames[3]);
        }
        if (PlayerPrefs.GetString("Score_04_name", "-1") == "-1") {
            PlayerPrefs.SetString("Score_04_name", scorenames[4]);
        }
        if (PlayerPrefs.GetString("Score_05_name", "-1") == "-1") {
            PlayerPrefs.SetString("Score_05_name", scorenames[5]);
        }
        if (PlayerPrefs.GetString("Score_06_name", "-1") == "-1") {
            PlayerPrefs.SetString("Score_06_name", scorenames[6]);
        }
        if (PlayerPrefs.GetString("Score_07_name", "-1") == "-1") {
            PlayerPrefs.SetString("Score_07_name", scorenames[7]);
        }
        if (PlayerPrefs.GetString("Score_08_name", "-1") == "-1") {
            PlayerPrefs.SetString("Score_08_name", scorenames[8]);
        }
        if (PlayerPrefs.GetString("Score_09_name", "-1") == "-1") {
            PlayerPrefs.SetString("Score_09_name", scorenames[9]);
        }

        //Guardamos en el array de scores los valores actuales
        for (int i = 0; i < 10; i++) {
            // "Score_0" + i builds Score_00 to Score_09 only while i has a single digit.
            scores[i] = PlayerPrefs.GetInt("Score_0" + i);
            scorenames[i] = PlayerPrefs.GetString("Score_0" + i + "_name");

            if (isScoreScreen) {
                // Scores are zero-padded to 12 digits, so the name "AAA" with 4520 shows as "AAA
                // 000000004520".
                GameObject.Find("Score (" + i + ")").GetComponent<Text>().text = "" + scorenames[i] + " " + string.Format("{0:000000000000}", scores[i]);
            }
        }

    }

    // Update is called once per frame
    void Update() {

    }

    //add a new distance to the leaderboards
    public void SetRunDistance(int score) {

        //si el record es menor los ordenumos por dicho record
        int pos = -1;
        // Takes the first rank whose stored score is strictly lower, so ties go below the existing
        // entry. With stored scores 500, 300, 100, 0, a score of 200 gives pos 2.
        for (int i = 0; i < 10; i++) {

            if (score > PlayerPrefs.GetInt("Score_0" + i) ) {
                pos = i;
                break;
            }
        }

        // The score is not higher than any of the ten stored scores, so nothing is written.
        if (pos == -1) {
            return;
        }

        // O los movemos empezando por el final para no perder los anteriores
        for (int i = 8; i >= pos; i--) {
            // Copies from index 8 downward so that each entry moves before it is overwritten. For
            // pos 2 that is 8 to 9, 7 to 8, down to 2 to 3, and the old entry 9 drops out.
            scores[i + 1] = scores[i];
            scorenames[i + 1] = scorenames[i];
        }

        // finalmente actualizamos el que toque
        scores[pos] = score;

        // All ten pairs are rewritten from the arrays that Start filled; before Start runs, the
        // arrays hold zeros and the default names.
        for (int i = 0; i < 10; i++) {
            PlayerPrefs.SetInt("Score_0" + i, scores[i]);
            PlayerPrefs.SetString("Score_0" + i + "_name", scorenames[i]);
        }
    }

    void SetScreen() {

    }
}
