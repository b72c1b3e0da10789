/*
 * Holds a city's name, population, capital flag, colour and owner, and mirrors each change onto
 * text and image children under its Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class City : MonoBehaviour
{

	public string Name = "City";
    public int Population;
	public bool IsCapital;

    public Color CityColor;	
    public Player Owner;

	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    /// <summary>
    /// Each setter stores the value first, then rewrites the matching child under Canvas, so the
    /// field and the label agree after the call.
    /// </summary>
    public void SetColor(Color nColor)
    {
        CityColor = nColor;
		transform.FindChild("Canvas").transform.FindChild("CityLabel").GetComponent<Image>().color = CityColor;
    }

    public void SetName(string nName)
    {
        Name = nName;
		transform.FindChild("Canvas").transform.FindChild("CityName").GetComponent<Text>().text = Name;
    }

    public void SetPopulation(int nPopulation)
    {
        Population = nPopulation;
		transform.FindChild("Canvas").transform.FindChild("CityPop").GetComponent<Text>().text = Population.ToString();
    }

    public void IncreasePopulation(int nAmount)
    {
        // Gains are scaled by the owner's PopulationModifier and truncated: 10 at 1.5 adds 15, and
        // 3 at 0.5 adds 1. Losses apply unscaled, and Owner must be set for gains.
        if(nAmount > 0)
            Population += (int)(nAmount * Owner.PopulationModifier);
        else
            Population += nAmount;
        SetPopulation(Population);
    }

    public void DecreasePopulation(int nAmount)
    {
        Population -= nAmount;
        SetPopulation(Population);
    }

    public void SetCapital(bool nCapital)
    {
        IsCapital = nCapital;
        transform.FindChild("Canvas").transform.FindChild("CityCapitalIndicator").gameObject.SetActive(IsCapital);
    }
}
