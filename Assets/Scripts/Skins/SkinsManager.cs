/*
 * A singleton that persists across scene loads and tracks which skin names are usable for moto and
 * for Ryana, and which one each is wearing. Instance returns the existing manager or builds one.
 * Awake keeps the first manager and destroys later copies along with their GameObject. reloadSkins
 * resets both sets to just "inicial" and wears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinsManager : MonoBehaviour
{      
    private static SkinsManager instance = null;

    private Dictionary<string, 
        bool> 
        motoSkins,
        ryanaSkins;

    private string 
        enabledMoto,
        enabledRyana;

    /// <summary>
    /// AddComponent runs Awake at once, which assigns instance and calls reloadSkins, so on this
    /// path reloadSkins runs twice.
    /// </summary>
    public static SkinsManager Instance {
        get{
            if (instance == null) {
                instance = FindObjectOfType<SkinsManager>();
                if(instance == null) {
                    GameObject go = new GameObject();
                    go.name = "SkinsManager";
                    
                    instance = go.AddComponent<SkinsManager>();
                    
                    instance.reloadSkins();
                    
                    DontDestroyOnLoad(go);
                }   
            }

            return instance;
        }
    }

    void Awake() {
        if (instance == null) {
            instance = this;
            
            instance.reloadSkins();
            
            DontDestroyOnLoad(this.gameObject);
        }else{
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Discards every earlier entry in both dictionaries.
    /// </summary>
    public void reloadSkins(){
        this.motoSkins = new Dictionary<string,bool>();
        this.ryanaSkins= new Dictionary<string,bool>();

        this.motoSkins.Add("inicial", true);
        this.ryanaSkins.Add("inicial", true);
        this.WearMoto("inicial");
        this.WearRyana("inicial");
    }


    /// <summary>
    /// A name missing from the dictionary throws KeyNotFoundException. A name mapped to false
    /// returns false and keeps the current skin.
    /// </summary>
    public bool WearMoto(string name) {
        if( this.motoSkins[ name ] ){
            this.enabledMoto = name;
            return true;
        }
        else{
            return false;
        }
    }
    public bool WearRyana(string name) {
        if( this.ryanaSkins[ name ] ){
            this.enabledRyana = name;
            return true;
        }
        else{
            return false;
        }
    }

    public string getEnabledMoto() {
        return this.enabledMoto;
    }
    public string getEnabledRyana() {
        return this.enabledRyana;
    }
}
