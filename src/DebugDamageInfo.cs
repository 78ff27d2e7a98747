/*
 * Shows developer figures on screen: ideal DPS summed from the tracked planes, DPS measured over
 * about one second, total gold, whether rewarded and interstitial ads are ready, and a damage
 * formula line. Start lets the GlobalController UseDev flag decide whether the panel stays on.
 * Update refreshes the texts every frame. Other code reports planes through AddPlane and
 * RemovePlane, adds hits to CurrentDamage, and sets the formula through SetFormula. While
 * inactive, plane tracking and Update do nothing.
 */
using System.Collections.Generic;
using System.Numerics;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Controllers;
using GalaxyMerge.Model;
using GalaxyMerge.Profile;
using static GalaxyMerge.Profile.TotalGoldData;
using GalaxyMerge.Utils;
using TMPro;
using UnityEngine;

public class DebugDamageInfo : SingletonBehaviour<DebugDamageInfo> {
    [SerializeField]
    private bool activated = true;

    [SerializeField]
    private TMP_Text idealDPS;

    [SerializeField]
    private TMP_Text currentDPS;

    [SerializeField]
    private TMP_Text totalGold;

    [SerializeField]
    private TMP_Text intReady;

    [SerializeField]
    private TMP_Text rewReady;

    [SerializeField]
    private TMP_Text damageFormula;

    public List<AircraftBehaviour> ActivePlanes = new List<AircraftBehaviour>();

    /// <summary>
    /// IdealDamage is rebuilt by UpdatePlanes. CurrentDamage is added to from outside and zeroed
    /// each second in Update.
    /// </summary>
    public BigInteger IdealDamage    = 0;
    public BigInteger CurrentDamage = 0;
    /// <summary>
    /// Seconds since CurrentDamage was last shown and reset.
    /// </summary>
    private       float        timer;


    /// <summary>
    /// The serialized flag only hides things first. The UseDev check runs afterwards and decides
    /// the final state: it either turns everything on through ActivateInfo or clears the flag and
    /// deactivates the object.
    /// </summary>
    private void Start() {
        if (!activated) {
            idealDPS.gameObject.SetActive(false);
            currentDPS.gameObject.SetActive(false);
            totalGold.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        if (SingletonBehaviour<GlobalController>.Instance.UseDev) {
            ActivateInfo();
            gameObject.SetActive(true);
        } else {
            activated = false;
            gameObject.SetActive(false);
        }
    }


    public void ActivateInfo() {
        activated = true;
        idealDPS.gameObject.SetActive(true);
        currentDPS.gameObject.SetActive(true);
        totalGold.gameObject.SetActive(true);
        gameObject.SetActive(true);
        damageFormula.gameObject.SetActive(true);
    }


    private void Update() {
        if (!activated) {
            return;
        }

        timer += Time.deltaTime;

        idealDPS.text = "Ideal DPS: " + IdealDamage.ToPrettyString();

        var gold = ProfileNode<TotalGoldDataContainer, TotalGoldData>.Data.TotalGold;
        // A zero or negative total is displayed as 10,000; only the local copy is replaced, and
        // the profile value is left as it is.
        if (gold.GetValue() <= 0) {
            gold = new SerializedBigInteger(new BigInteger(10_000));
        }

        totalGold.text = "Total Gold: " + gold.GetValue().ToPrettyString();

        // Once a full second has accumulated, the total is shown and cleared, so the figure is the
        // damage dealt over roughly the last second.
        if (timer >= 1) {
            currentDPS.text = "Current DPS: " + CurrentDamage.ToPrettyString();
            timer = 0;
            CurrentDamage = 0;
        }

        rewReady.text = "rew ready " + Swift.Ads.Ad.IsAdReady(Swift.Ads.AdType.Rewarded);
        intReady.text = "int ready " + Swift.Ads.Ad.IsAdReady(Swift.Ads.AdType.Interstitial);
    }


    public void AddPlane(AircraftBehaviour plane) {
        if (!activated) {
            return;
        }

        // A plane already tracked is not added twice, and the ideal sum is not recomputed.
        if (ActivePlanes.Contains(plane)) {
            return;
        }

        ActivePlanes.Add(plane);
        UpdatePlanes();
    }


    public void RemovePlane(AircraftBehaviour plane) {
        if (!activated) {
            return;
        }

        // With nothing tracked the method returns early and does not recompute.
        if (ActivePlanes.Count == 0) {
            return;
        }

        ActivePlanes.Remove(plane);
        UpdatePlanes();
    }


    public void SetFormula(string baseHp, BigInteger baseMult, BigInteger hardMult, string totalHp) {
        damageFormula.text =
            baseHp + " * " + baseMult.ToPrettyString() + " * " + hardMult.ToPrettyString() + " = " + totalHp;
    }


    public void UpdatePlanes() {
        if (!activated) {
            return;
        }

        // Rebuilt from zero on each call; each plane's config DPS is cast to int before it is
        // added.
        IdealDamage = 0;
        for (var i = 0; i < ActivePlanes.Count; i++) {
            IdealDamage += (int) ActivePlanes[i].Config.DPS.GetValue();
        }
    }
}
