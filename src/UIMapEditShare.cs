// PLACEHOLDER (issue 4): compile-only, every member throws.
public partial class UIMapEdit
{
    private void DoShare() { throw new System.NotImplementedException(); }
}
