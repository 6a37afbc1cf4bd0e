using Xunit;
public class Smoke { [Fact] public void Builds() { Player.Scene.Build(); } }
