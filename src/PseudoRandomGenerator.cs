/*
 * Draws values from a shuffled bag. Each entry of values goes into seedList
 * occuranceOfValuesInSeedList times and is moved in random order into availableValues.
 * PickRandomValue then takes entries without replacement and refills the bag once it is empty.
 * Ticking pickRandom draws numberOfCalls values into pickedValues on the next frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PseudoRandomGenerator : MonoBehaviour
{

    public int[] values;
    public List<int> seedList;
    public List<int> availableValues;
    public int numberOfCalls = 40;
    public int occuranceOfValuesInSeedList = 1;
    public float debug;

    public List<int> pickedValues;
    private int lastValue;
    private int lastValueBefore;

    public bool pickRandom;


    void Start()
    {
        ResetLists();
    }

    /// <summary>
    /// Starts both lists fresh, so a refill never carries leftovers into the new bag.
    /// </summary>
    public void ResetLists(){
        seedList = new List<int>();
        availableValues = new List<int>();
        GenerateRandomList();
    }

    public void GenerateRandomList(){

        for (int j = 0; j < values.Length; j++){
            for (int i = 0; i < occuranceOfValuesInSeedList; i++ ){
                seedList.Add(values[j]);
            }
        }

        int seedCount = seedList.Count;
        for (int i = 0; i < seedCount; i++){
            
            int index = UnityEngine.Random.Range(0, seedList.Count);
            availableValues.Add(seedList[index]);
            seedList.RemoveAt(index);
        }

    }

    /// <summary>
    /// From a fresh bag with 3 values at one occurrence each, any 3 calls in a row return each
    /// value exactly once.
    /// </summary>
    public void PickRandomValue(){
        
        int index = UnityEngine.Random.Range(0, availableValues.Count);

        pickedValues.Add(availableValues[index]);
        availableValues.RemoveAt(index);

        if (availableValues.Count <= 0){
            ResetLists();
        }
    }

    void Update()
    {
        if (pickRandom){
            pickRandom = false;
            for (int i = 0; i < numberOfCalls; i++){
                PickRandomValue();
            }
        }
    }
}
