/*
 * Shows an integer with per-digit objects: each ValueList holds one place's objects indexed 0–9,
 * least significant place first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NumSprite:MonoBehaviour {

    public bool fill_flag = false;

    public GameObject[] digits;

    [Serializable]
    public class ValueList {
        public List<GameObject> Numbers = new List<GameObject>();
        public ValueList(List<GameObject> numbers) {
            Numbers = numbers;
        }
    }

    [SerializeField]
    List<ValueList> _valueListList=new List<ValueList>();

    private void init(int value) {
        if (fill_flag) {
            for (int i = 0; i < digits.Length; i++) {
                digits [i].SetActive (false);
            }
            // With fill_flag set, one extra digits object is enabled for each digit beyond the
            // first; for example, 345 has two more digits, so two are enabled.
            int counter = 0;
            int cal = value / 10;
            while (cal > 0) {
                cal = cal / 10;
                digits [counter].SetActive (true);
                counter++;
            }
        }
        // Every place is reset to show only its index-0 object, so places the new value does not
        // reach show 0.
        for (int j = 0; j < _valueListList.Count; j++) {
            _valueListList [j].Numbers [0].SetActive (true);
            for (int k = 1; k < _valueListList [j].Numbers.Count; k++) {
                _valueListList [j].Numbers [k].SetActive (false);
            }
        }
    }

    public void setnumber(int value) {

        init(value);

        int counter=0;
        // Fills places from the lowest digit up. For example, 305 shows 5, then 0 (index 0 is
        // hidden and then shown again), then 3. A value of 0 skips the loop and shows only the
        // reset zeros.
        while (value > 0) {
            int cal = value % 10;
            _valueListList [counter].Numbers [0].SetActive (false);
            _valueListList [counter].Numbers [cal].SetActive (true);
            value = (value - cal) / 10;
            counter++;
        }
    }

}
