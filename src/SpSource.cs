// Types of the sprite packer that SpAtlas names.
[System.Serializable]
public class SpSource
{
}

public enum SpPadStyle
{
}
