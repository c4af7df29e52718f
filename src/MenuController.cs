/*
 * Menu button handlers. A new game wipes progress through GameManager before loading scene 1,
 * while continuing loads scene 1 with the saved state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Reading Instance here creates the manager and loads saved data as soon as the menu
        // starts.
        print(GameManager.Instance.GetFlores());
    }

    public void CambiarEscena(int sceneId)
    {
        SceneManager.LoadScene(sceneId);
    }

    public void NuevaPartida(){
        GameManager.Instance.NuevaPartida();
        CambiarEscena(1);
    }

    public void ContinuarPartida(){
        CambiarEscena(1);
    }

    public void QuitGame(){
        Application.Quit();
    }

    public void EliminarLogros()
    {
        GameManager.Instance.EliminarLogros();
    }
}
