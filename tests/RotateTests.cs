using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RotateTests
{
    static RotateScript Ring(RoataionType type)
    {
        RotateScript ring = new GameObject("Ring").AddComponent<RotateScript>();
        ring.Type = type;
        ring.Speed = new Vector3(0, 90, 0);
        return ring;
    }

    /// <summary>The Y turn of each frame, in degrees, over ten seconds of frames.</summary>
    static Dictionary<RotateScript, List<float>> Turns(params RotateScript[] rings)
    {
        Dictionary<RotateScript, List<float>> turns = rings.ToDictionary(r => r, r => new List<float>());
        for (int f = 0; f < 600; f++)
        {
            float[] before = rings.Select(r => r.transform.localEulerAngles.y).ToArray();
            Engine.Frame();
            for (int k = 0; k < rings.Length; k++)
                turns[rings[k]].Add(((rings[k].transform.localEulerAngles.y - before[k]) % 360 + 540) % 360 - 180);
        }
        return turns;
    }

    [Fact]
    public void EachRotationTypeTurnsAsRotateScriptSays()
    {
        RotateScript just = Ring(RoataionType.JustRotation), stopping = Ring(RoataionType.RotateAndStop),
            inverse = Ring(RoataionType.InverseAndStop), random = Ring(RoataionType.randdomSpeed), sine = Ring(RoataionType.SineRoation);
        var turns = Turns(just, stopping, inverse, random, sine);

        // JustRotation turns by Speed × time.
        Assert.Equal(900, turns[just].Sum(), 1);
        // RotateAndStop turns forward and pauses, again and again.
        Assert.Contains(turns[stopping], t => t == 0);
        Assert.All(turns[stopping], t => Assert.True(t >= 0));
        Assert.True(turns[stopping].Count(t => t > 0) > 60);
        // InverseAndStop waits at least 0.3 s, turns the other way first, then back.
        List<float> moving = turns[inverse].Where(t => t != 0).ToList();
        Assert.All(turns[inverse].Take(18), t => Assert.Equal(0, t));
        Assert.True(moving.First() < 0);
        Assert.Contains(moving, t => t > 0);
        // randdomSpeed picks a whole Y speed in 20..79 each second and turns nothing.
        Assert.InRange(random.Speed.y, 20, 79);
        Assert.Equal(random.Speed.y, (int)random.Speed.y);
        Assert.All(turns[random].Concat(turns[sine]), t => Assert.Equal(0, t, 0.001));
    }
}
