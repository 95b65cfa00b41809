namespace taltedex.BasePage
{
    // ModelBtnNew and PicItem import this namespace; nothing in it is used.
}
