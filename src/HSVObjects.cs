/*
 * Cycles a label's hue at m_hueShiftSpeed per second, keeping saturation, value and alpha fixed.
 */
using UnityEngine;

public class HSVObjects : MonoBehaviour {

	// Use this for initialization
	void Start () {
		label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		m_hue += Time.deltaTime * m_hueShiftSpeed;
		// Keeps the hue in [0, 360) so it cannot grow without bound.
		m_hue = Mathf.Repeat(m_hue, 360f);
		
		Color c = HSVColor.HSVToRGB(m_hue, m_saturation, m_value);
		c.a = m_alpha;
		
		label.color = c;
		
		
	}
	
	public float m_hueShiftSpeed;
	
	public float m_alpha;
	public float m_saturation;
	public float m_value;
	
	private float m_hue;
	
	private UILabel label;
}
