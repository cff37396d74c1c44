/*
 * Enumerations shared by the model, transition, macro and particle code. They choose a model's
 * kind, how a transition interpolates and which transform component it drives, what a macro does
 * after a step, and the particle renderer type.
 */
namespace lannolia
{
    // モデルモード (レイヤーもモデルもモード無しで始まる)
    enum MODELMODE
    {
        NONE,
        MODELDATA,
        PLANE,
        LIVE2D,
        MESWINDOW
    }

    // トランジションの補間方法
    enum TRANSITION_MODE
    {
        LINEAR
    }

    // トランジションで変える値
    enum INSPECTOR_MODE
    {
        TRANSFORM_POSITION_X,
        TRANSFORM_POSITION_Y,
        TRANSFORM_POSITION_Z,
        TRANSFORM_ROTATION_X,
        TRANSFORM_ROTATION_Y,
        TRANSFORM_ROTATION_Z,
        TRANSFORM_SCALE_X,
        TRANSFORM_SCALE_Y,
        TRANSFORM_SCALE_Z
    }

    // マクロの次の動作 (NONE は空きスロット)
    enum MACRO_NEXTMODE
    {
        NONE,
        NEXT,
        LOOP,
        SAME,
        DELETE
    }

    // マクロのテンプレート (スクリプトが名指すものはまだ無い)
    enum MACRO_MODE
    {
    }

    // パーティクルの種類
    enum PARTICLE_MODE
    {
        PARTICLE,
        TRAIL,
        LINE
    }
}
