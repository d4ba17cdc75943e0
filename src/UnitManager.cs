/*
 * Loads every Unit prefab under Resources/Unit and every clip under Resources/Audio/UnitSounds
 * into static dictionaries, keyed by a packed side-and-type code and by clip name. Init must run
 * before any lookup, because both dictionaries are null until then. A lookup of a missing key logs
 * an error and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalroLin;

public class UnitManager : MonoBehaviour {

    // UNIT资源管理器
    static Dictionary<string, Unit> dicUnits;
    static Dictionary<string, AudioClip> dicUnitSounds;

    public static void Init() {
        Unit[] resourceUnits = Resources.LoadAll<Unit>("Unit");
        Debug.Log("Unit resources count:" + resourceUnits.Length);
        dicUnits = new Dictionary<string, Unit> ();
        foreach (var u in resourceUnits)
        {
            string code = GetCode(u);
            if (code != null) {
                // Dictionary.Add throws on a duplicate key, so two prefabs with the same side and
                // type stop Init; clip names must likewise be unique.
                dicUnits.Add(code, u);
            }
            else {
                Debug.LogError("UnitManager Init error when GetCode:" + u.side + "," + u.type);
            }
        }
        Debug.Log("Unit loaded count:" + dicUnits.Count);

        AudioClip[] resourceUnitSounds = Resources.LoadAll<AudioClip>("Audio/UnitSounds");
        Debug.Log("resourceUnitSounds resources count:" + resourceUnitSounds.Length);
        dicUnitSounds = new Dictionary<string, AudioClip> ();
        foreach (var s in resourceUnitSounds)
        {
            dicUnitSounds.Add(s.name, s);
        }
        Debug.Log("dicUnitSounds loaded count:" + dicUnitSounds.Count);
    }

    /// <summary>
    /// Packs the type into the low bits, sets 16 for any side other than My and always sets 32: Che
    /// (2) on My gives 34, on Opposite 50. NDecimalSystem.ToBaseNStringInt then turns that number
    /// into the key string.
    /// </summary>
    public static string GetCode(Unit u) {
        int baseNCode = 32;

        baseNCode |= (int) u.type;
        if (u.side != Unit.SIDE_TYPE.My) {
            baseNCode |= 16;
        }

        return NDecimalSystem.ToBaseNStringInt(baseNCode);
    }

    public static GameObject GetPrefab(string key) {
        if (dicUnits.ContainsKey (key)) {
            return dicUnits [key].gameObject;
        }else {
            Debug.LogError("UnitManager GetPrefab error:" + key);
        }

        return null;
    }

    public static Unit GetUnit(string key) {
        if (dicUnits.ContainsKey (key)) {
            return dicUnits [key].GetComponent<Unit>();
        } else {
            Debug.LogError("UnitManager GetUnit error:" + key);
        }

        return null;
    }

    public static AudioClip GetAudioClip(string key) {
        if (dicUnitSounds.ContainsKey (key)) {
            return dicUnitSounds [key];
        } else {
            Debug.LogError("UnitManager GetAudioClip error:" + key);
        }

        return null;
    }
}
