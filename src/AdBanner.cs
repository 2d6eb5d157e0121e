/*
 * Empty MonoBehaviour that declares no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdBanner : MonoBehaviour
{

}
