// Stand-in for the pixel shader of Effects/meterEffect, which MonoGame's Windows-only effect
// compiler would build from HLSL. meterEffect.py wraps it as a compiled effect.
// The lines texture shows where the mask (texture slot 1) exceeds scale; fadeValue sharpens the edge.
#version 130
#extension GL_ARB_shading_language_420pack : require
uniform vec4 ps_uniforms_vec4[1];
uniform sampler2D ps_s0;
layout(binding = 1) uniform sampler2D ps_s1;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;
#define fadeValue ps_uniforms_vec4[0].x
#define scale ps_uniforms_vec4[0].y

void main()
{
    float mask = texture2D(ps_s1, vTexCoord0.xy).x;
    gl_FragColor = texture2D(ps_s0, vTexCoord0.xy) * vFrontColor * clamp((mask - scale) * fadeValue, 0.0, 1.0);
}
