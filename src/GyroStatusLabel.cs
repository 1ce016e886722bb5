/*
 * Shows in the attached Text whether the device has a gyroscope, e.g. "Gyro: True".
 */
using UnityEngine;
using UnityEngine.UI;

public class GyroStatusLabel : MonoBehaviour {

	// Use this for initialization
	void Start () {
        bool supportsGyro = SystemInfo.supportsGyroscope;
        Text text = GetComponent<Text>();
        text.text = "Gyro: " + supportsGyro.ToString();
    }
}
