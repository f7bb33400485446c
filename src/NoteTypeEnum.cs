/*
 * Note kinds a chart note can take, including hold parts.
 */
using UnityEngine;

public enum NoteTypeEnum {Single, HoldStart, HoldCenter ,HoldEnd ,FlickRight, FlickLeft, Slide, None};
