/*
 * Data holder for an enemy's health, its scrap drop and the Robot lists tied to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    public float hp;
    public int dropAmount;
    public GameObject scrapItem;
    public List<Robot> miningRobots = new List<Robot>();
    public List<Robot> omwRobots = new List<Robot>();
}
