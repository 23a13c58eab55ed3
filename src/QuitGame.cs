using UnityEngine;

public class QuitGame : MonoBehaviour
{
    // Fungsi untuk menutup game
    public void Quit()
    {
        // Menutup game
        Application.Quit();
    }
}
