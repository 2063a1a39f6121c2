/*
 * Stores itself as a static instance on Awake and fetches the in-app purchase service on Start.
 */
using UnityEngine;
using com.amazon.device.iap.cpt;

public class AmazonManager : MonoBehaviour 
{
	public static AmazonManager instance;
	IAmazonIapV2 iapService;
	void Awake()
	{
		instance = this;
	}
	void Start()
	{
		iapService = AmazonIapV2Impl.Instance;
	}
	
	public void Buy(string sku)
	{
		
	}
}
