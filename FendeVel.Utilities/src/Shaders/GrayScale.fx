// Source of the GrayScale pixel shader (ps_2_0). The embedded GrayScale.ps next to this file was assembled
// by hand from this program, as no shader compiler runs here; on Windows rebuild it with
//   fxc /T ps_2_0 /E main /Fo GrayScale.ps GrayScale.fx
sampler2D Input : register(s0);
// Factor: 1 = fully gray, 0 = original colours
float Factor : register(c0);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float4 color = tex2D(Input, uv);
    float gray = dot(color.rgb, float3(0.3, 0.59, 0.11));
    return float4(lerp(color.rgb, gray.xxx, Factor), color.a);
}
