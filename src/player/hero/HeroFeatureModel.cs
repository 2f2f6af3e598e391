// Points a hero has put into one of its features (talents).
public class HeroFeatureModel
{
    public int m_feature_id;
    public int m_point;

    public HeroFeatureModel()
    {
    }

    public HeroFeatureModel(int feature_id)
    {
        m_feature_id = feature_id;
    }
}
