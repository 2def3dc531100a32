// Jelly of one to four layers under a candy; each candy burned on it takes a layer.
using UnityEngine;

public class Jelly : AbstractJelly
{
    /// <summary>
    /// Layers left, read from the cell kind's number at start.
    /// </summary>
    int layers;

    public override void ManualStart(Cell cell)
    {
        base.ManualStart(cell);
        // Casting the cell kind to int gives the layer count, and GetCellKind casts it back, so
        // the reported kind follows the layers left.
        layers = (int)cell.cellConfig.cellKind;
        // Each jelly adds one to the level's jelly count and Kill takes it off again; the jelly
        // target text shows this count.
        The.gameLogic.TotalNoOfJellies++;
    }

    public override bool CanMove()
    {
        return true;
    }

    public override void ClearContent()
    {
        Kill();
    }

    public override CellKind GetCellKind()
    {
        return (CellKind)layers;
    }

    public override int GetEstimatedScore()
    {
        // 50 per layer left, for example 150 for three layers.
        return 50 * layers;
    }

    public override int GetNeighbourEstimatedScore()
    {
        return 0;
    }

    public override void Kill()
    {
        cell.content = null;
        The.gameLogic.TotalNoOfJellies--;
        The.gameLogic.AddScoreNoMult(ScoresSetup.jelly, gameObject, ColorKind.Random, false);
        SoundUtils.PlaySound(SoundFxManager.instance.JellyDestoryed);
        // The particle object is destroyed after one second.
        Destroy(Instantiate(GamePrefabs.instance.jellyParticles, transform.position, Quaternion.identity), 1f);
        Destroy(gameObject);
    }

    public override void OnCandyKilled()
    {
        // Pre-decrement: a two-layer jelly loses a layer on the first candy and is killed on the
        // second.
        if (--layers <= 0)
        {
            Kill();
        }
    }

    public override void OnNeighbourKilled(int comboId)
    {
    }
}
