using UnityEngine;

/// <summary>
/// Class that deals with managing the two types of yellow bricks, and casts all animations to the correct object
/// </summary>
public class ASLYellowBrickController : MonoBehaviour
{
    public YellowBrick small; // reference to free-floating yellow bricks
    public YellowBrick big; // reference to yellow smiley block

    private YellowBrick activeBrick; // reference to current active yellow brick

    /// <summary>
    /// Toggles between active bricks, and stores the correct reference in activeBrick
    /// </summary>
    /// <param name="tpe">string to determine what is the active brick ("small" or "big")</param>
    public void SetActiveBrick(string tpe)
    {
        // Any value other than "small", including null, selects the big brick.
        if (tpe == "small")
        {
            big.Hide();
            small.Show();
            activeBrick = small;
        }
        else
        {
            small.Hide();
            big.Show();
            activeBrick = big;
        }
    }

    /// <summary>
    /// cast all animations to activeBrick
    /// </summary>
    public void Reset()
    {
        activeBrick.Reset();
    }
    public void Squeeze()
    {
        activeBrick.Squeeze();
    }
    public void Jump()
    {
        activeBrick.Jump();
    }
    public void SetIdle()
    {
        activeBrick.SetIdle();
    }
    public void Blink()
    {
        activeBrick.Blink();
    }
    public void AutoBlink()
    {
        activeBrick.AutoBlink();
    }
    public void Scream()
    {
        activeBrick.Scream();
    }
    public void Cheesy()
    {
        activeBrick.Cheesy();
    }
    public void Happy()
    {
        activeBrick.Happy();
    }
}
