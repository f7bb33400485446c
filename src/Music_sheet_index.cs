/*
 * Chart data: a score is a list of frames, each with a timing, a difficulty and lists of note
 * types, positions and hold times.
 */
using System.Collections.Generic;
using UnityEngine;

public class Music_score_index
{

    public List<Frame_score> Music_Frame_list = new List<Frame_score>();
}

public class Frame_score
{
    public float timing;
    public float difficulty;

    public List<string> note_type = new List<string>();
    public List<float> note_position = new List<float>();
    public List<float> holdtime = new List<float>();

}
