using UnityEngine;

/// <summary>
/// The weather over the field: 0 clear, other numbers the weather the data names.
/// </summary>
public class WeatherController : MonoBehaviour
{
    public int Weather { get; private set; }

    public void SetWeather(int _weather)
    {
        Weather = _weather;
    }
}
